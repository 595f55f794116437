/*
 * Fills the end-of-game stats panel from StatisticManager when it starts, or hides itself if no
 * game has ended since the last read. The continue button raises an event and then hides the
 * panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class StatisticView : Singleton<StatisticView>
{
    // EVENTS
    public event Action EventOnContinue;

    [SerializeField] private Text shots = null;
    [SerializeField] private Text hits = null;
    [SerializeField] private Text accuracy = null;
    [SerializeField] private Text kills = null;
    [SerializeField] private Text earned = null;

    [Header("Time")]
    [SerializeField] private Text minutes = null;
    [SerializeField] private Text seconds = null;

    private void Start()
    {
        // Reading Show clears the flag, so a later start of this view hides the panel.
        if (StatisticManager.Instance.Show)
        {
            shots.text = MyFunctions.IntToString(StatisticManager.Instance.Shots);
            hits.text = MyFunctions.IntToString(StatisticManager.Instance.Hits);
            // Accuracy is hits divided by shots as a truncated percentage, so 3 of 4 gives 75.
            // With no shots, the text keeps its existing value.
            if (StatisticManager.Instance.Shots > 0)
                accuracy.text = MyFunctions.IntToString((int)((float)StatisticManager.Instance.Hits / (float)StatisticManager.Instance.Shots * 100f));
            kills.text = MyFunctions.IntToString(StatisticManager.Instance.Kills);
            earned.text = MyFunctions.IntToString(StatisticManager.Instance.Earned);

            MyTime playTime = StatisticManager.Instance.PlayedTime;

            // Single digits are padded with a leading zero, so 5 becomes 05.
            minutes.text = playTime.minutes > 9 ? MyFunctions.IntToString(playTime.minutes) : "0" + MyFunctions.IntToString(playTime.minutes);
            seconds.text = playTime.seconds > 9 ? MyFunctions.IntToString(playTime.seconds) : "0" + MyFunctions.IntToString(playTime.seconds);
        }
        else
            gameObject.SetActive(false);
    }

    public void OnContinueButtonListener()
    {
        if (EventOnContinue != null)
            EventOnContinue();
        gameObject.SetActive(false);
    }
}
