/*
 * A rate-the-app prompt checked each time a fade-out finishes. It appears only when the device is
 * online, enough games have been played, and the user has not rated yet. Rating stores a flag and
 * opens the store page, while declining stores a different flag.
 */
using UnityEngine;

public class RateAppView : MonoBehaviour
{
    #region Variables

    public const string appGooglePlayLink = "market://details?id=com.VeltaNix.AngryGrandpa";

    [SerializeField]
    private int showAfterGames;

    #endregion

    #region Methods

    private void Start()
    {
        Fader.Instance.EventOnFadeOutDone += Show;
        gameObject.SetActive(false);
    }

    private void Show()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable &&
            PlayerPrefs.GetInt("PlayedGames", 0) >= showAfterGames &&
            PlayerPrefs.GetInt("DidUserRateApp", 0) == 0
            )
        {
            // Random.value lies in 0..1, so after an earlier decline the prompt shows in about 35%
            // of eligible cases.
            if(PlayerPrefs.GetInt("DidUserDeclineRate", 0) == 1 && Random.value < 0.65f)
            {
                return;
            }

            gameObject.SetActive(true);
        }
    }

    #region Button listeners

    public void OnRateAppButtonListener()
    {
        gameObject.SetActive(false);
        PlayerPrefs.SetInt("DidUserRateApp", 1);
        Application.OpenURL(appGooglePlayLink);
    }

    public void OnNotRateButtonListener()
    {
        PlayerPrefs.SetInt("DidUserDeclineRate", 1);
        gameObject.SetActive(false);
    }

    #endregion

    #endregion
}
