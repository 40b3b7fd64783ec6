/*
 * Loads a Google Mobile Ads interstitial and paces its display with a counter kept in
 * ObscuredPrefs. CanShowBanner moves the stored HeroBannerCount up toward HeroBannerRate and
 * allows a show only when the rate is reached and an ad is loaded. After the ad closes or fails to
 * load, it is destroyed, and IsBannerLoaded creates a new one on the next check.
 */
using UnityEngine;
using System;
using GoogleMobileAds.Api;
using CodeStage.AntiCheat.ObscuredTypes;

public class GoogleAdsInterstitialBanner : MonoBehaviour
{
	private InterstitialAd interstitial;

	private string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";

	void Start () 
	{
		CreateBanner ();
	}
	
	void CreateBanner ()
	{
		interstitial = new InterstitialAd(adUnitId);
		AdRequest request = new AdRequest.Builder ().Build();

		interstitial.AdClosed += OnBannerClosed;
		interstitial.AdLoaded += OnBannerLoaded;
		interstitial.AdFailedToLoad += OnBannerFailedToLoad;

		try 
		{
			interstitial.LoadAd(request);
		} 
		catch (Exception ex)
		{
			Debug.LogError("Can't create banner. Error:" + ex.Message);
		}
	}

	bool IsBannerLoaded ()
	{
		if (interstitial == null) 
		{
			// Rebuilds the ad after StopBanner, so a new load starts whenever pacing is checked.
			CreateBanner ();
		}

		return interstitial.IsLoaded ();
	}

	public bool CanShowBanner ()
	{
		bool loaded = IsBannerLoaded ();

		ObscuredInt H = ObscuredPrefs.GetInt ("HeroBannerRate");
		ObscuredInt N = ObscuredPrefs.GetInt ("HeroBannerCount");

		// With a rate of 3, a count of 1 becomes 2 and is saved, returning false. A count of 2
		// reaches 3: if an ad is loaded, the count is saved as 0 and true is returned; if not,
		// nothing is saved and the next call tries again.
		if (N < H) 
		{
			N += 1;
		}

		if (N >= H) 
		{
			N = 0;

			if (loaded) 
			{
				SaveHeroBannerCount (0);
				return true;
			}
		} 
		else
		{
			SaveHeroBannerCount (N);
		}

		return false;
	}

	void SaveHeroBannerCount (int count)
	{
		ObscuredPrefs.SetInt ("HeroBannerCount", count);
		try
		{
			ObscuredPrefs.Save ();
		}
		catch (Exception ex)
		{
			Debug.LogError("Can't save show banner settings. Error:" + ex.Message);
		}
	}

	public void ShowBanner ()
	{
		if (interstitial.IsLoaded ()) 
		{
			interstitial.Show();
		}
	}

	void OnBannerClosed (object sender, EventArgs args)
	{
		global.gameController.BannerClosed ();

		StopBanner ();
	}

	void OnBannerLoaded (object sender, EventArgs args)
	{
	}

	void OnBannerFailedToLoad (object sender, AdFailedToLoadEventArgs args)
	{
		// The failed ad is dropped so that IsBannerLoaded requests a fresh one.
		StopBanner ();
	}

	void StopBanner ()
	{
		if (interstitial != null) 
		{
			interstitial.AdClosed -= OnBannerClosed;
			interstitial.AdLoaded -= OnBannerLoaded;
			interstitial.AdFailedToLoad -= OnBannerFailedToLoad;
			interstitial.Destroy();
			interstitial = null;
		}
	}

	void OnDestroy ()
	{
		StopBanner ();
	}
}
