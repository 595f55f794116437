/*
 * Shows an Appodeal ad each time the statistics view raises its continue event. Start initializes
 * Appodeal with both ad-type flags combined. Each continue then picks a video ad with 5% chance,
 * or otherwise an interstitial.
 */
using UnityEngine;
using AppodealAds.Unity.Api;

public class AdManager : Singleton<AdManager> {

	private const int InterstitialAd = 3;
	private const int VideoAd = 128;

	protected override void Awake()
    {
		base.Awake();
		StatisticView.Instance.EventOnContinue += ShowAd;
    }

	void Start()
    {
		DontDestroyOnLoad(gameObject);
		string appKey = "YOUR_APPODEAL_APP_KEY";
		Appodeal.disableLocationPermissionCheck();
		Appodeal.initialize(appKey, InterstitialAd | VideoAd);
	}

	void ShowAd()
    {
		// If the 5% roll fails or no video is loaded, this falls through to the interstitial. If
		// neither ad is loaded, nothing is shown.
		if(Random.value < 0.05f && Appodeal.isLoaded(VideoAd))
        {
            Appodeal.show(VideoAd);
        }
        else if(Appodeal.isLoaded(InterstitialAd))
        {
            Appodeal.show(InterstitialAd);
        }
	}
}
