/*
 * Counts shots, hits, kills and earned bonus for one game. OnStartGame zeroes these counters and
 * subscribes to gameplay events. Game end unsubscribes, copies the session's played time and
 * raises a flag that a stats screen consumes through Show.
 */
using UnityEngine;

public struct MyTime
{
    public int minutes;
    public int seconds;

    public MyTime(int minutes, int seconds)
    {
        this.minutes = minutes;
        this.seconds = seconds;
    }

    public void Reset()
    {
        minutes = 0;
        this.seconds = 0;
    }
}

public class StatisticManager : Singleton<StatisticManager>
{
    public int Shots { get; private set; }
    public int Hits { get; private set; }
    public int Kills { get; private set; }
    public int Earned { get; private set; }
    public MyTime PlayedTime { get; private set; }

    private bool _show = false;
    /// <summary>
    /// Reading this returns true once after a game ends, then false until the next game end.
    /// </summary>
    public bool Show
    {
        get
        {
            if (_show)
            {
                _show = false;
                return true;
            }
            else
                return _show;
        }
        private set { _show = value; }
    }

    private void Start()
    {
        if (Instance != this)
            Destroy(gameObject);
        DontDestroyOnLoad(gameObject);
    }

    private void OnShot()
    {
        Shots++;
    }

    private void OnHit()
    {
        Hits++;
    }

    /// <summary>
    /// A kill also counts as a hit, and its bonus is added to Earned.
    /// </summary>
    private void OnBirdKill(Vector2 vievportPos, int bonuce)
    {
        Hits++;
        Kills++;
        Earned += bonuce;
    }

    private void OnEndGame()
    {
        _show = true;

        PlayedTime = Session.Instance.PlayedTime;

        BirdsController.Instance.EventOnDetailedBirdKill -= OnBirdKill;
        BirdsController.Instance.EventOnBirdHit -= OnHit;
        Session.Instance.Player.EventOnPlayerShot -= OnShot;
        Session.Instance.EventOnEndGame -= OnEndGame;
    }

    /// <summary>
    /// Each call adds another set of handlers, so it must be matched by exactly one game end;
    /// otherwise events are counted twice.
    /// </summary>
    public void OnStartGame()
    {
        Earned = Kills = Hits = Shots = 0;

        BirdsController.Instance.EventOnDetailedBirdKill += OnBirdKill;
        BirdsController.Instance.EventOnBirdHit += OnHit;
        Session.Instance.Player.EventOnPlayerShot += OnShot;
        Session.Instance.EventOnEndGame += OnEndGame;
    }
}
