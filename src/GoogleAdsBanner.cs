/*
 * Shows one Google Mobile Ads banner at the top of the screen. It is loaded on Start, and
 * ShowBanner shows or hides it. The show flag keeps the requested visibility, and the AdLoaded
 * event sets loaded, so a show asked for during loading happens once loading ends. If a show is
 * asked for before any load and the network is verified, the banner is destroyed and built again
 * to retry.
 */
using UnityEngine;
using System;
using GoogleMobileAds.Api;

public class GoogleAdsBanner : MonoBehaviour {

	BannerView bannerView;

	bool loaded = false;

	bool show = false;

	void Start () 
	{
		CreateBanner ();
	}

	void CreateBanner ()
	{
		string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
		bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Top);
		AdRequest request = new AdRequest.Builder ().Build();

		bannerView.AdLoaded += OnBannerLoaded;

		try 
		{
			bannerView.LoadAd(request);
		} 
		catch (Exception ex)
		{
			Debug.LogError("Can't create ads banner. Error:" + ex.Message);
		}

		// Loads the banner right away but keeps it hidden until ShowBanner(true) is called; a show
		// asked for before the load ends follows in OnBannerLoaded.
		if (!show)
		{
			bannerView.Hide();
		}
	}

	void OnBannerLoaded (object sender, EventArgs args)
	{
		loaded = true;
		if (show)
		{
			bannerView.Show();
		}
	}

	public void ShowBanner (bool state)
	{
		show = state;
		if (bannerView != null) 
		{
			if (state)
			{
				if (loaded)
				{
					bannerView.Show();
				}
				else
				{
					if (InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified)
					{
						StopBanner();
						CreateBanner ();
					}
				}
			}
			else
			{
				bannerView.Hide();
			}
		}
	}

	public void StopBanner ()
	{
		if (bannerView != null) 
		{
			Debug.Log("StopBanner");

			bannerView.AdLoaded -= OnBannerLoaded;
			bannerView.Destroy ();
			bannerView = null;
			// Reset so a rebuilt banner is not shown before its own AdLoaded event.
			loaded = false;
		}
	}

	void OnDestroy ()
	{
		StopBanner ();
	}
}
