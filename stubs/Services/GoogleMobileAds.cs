// Stand-in for the Google Mobile Ads plug-in (ad network): inert. A banner only records whether it is
// shown; an interstitial loads at once and closes as soon as it is shown, so what waits for it goes on.
using System;

namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize(320, 50);
		public int Width, Height;
		public AdSize(int width, int height) { Width = width; Height = height; }
	}

	public class AdRequest
	{
		public class Builder { public AdRequest Build() { return new AdRequest(); } }
	}

	public class AdFailedToLoadEventArgs : EventArgs { public string Message { get; set; } }

	public class BannerView
	{
		public event EventHandler<EventArgs> AdLoaded;
		public bool IsShown { get; private set; }
		public BannerView(string adUnitId, AdSize size, AdPosition position) { }
		public void LoadAd(AdRequest request) { if (AdLoaded != null) AdLoaded(this, EventArgs.Empty); }
		public void Show() { if (!IsShown) Console.WriteLine("Ads: banner shown"); IsShown = true; }
		public void Hide() { if (IsShown) Console.WriteLine("Ads: banner hidden"); IsShown = false; }
		public void Destroy() { IsShown = false; }
	}

	public class InterstitialAd
	{
		bool loaded;
		public event EventHandler<EventArgs> AdLoaded;
		public event EventHandler<EventArgs> AdClosed;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
		public InterstitialAd(string adUnitId) { }
		public void LoadAd(AdRequest request) { loaded = true; if (AdLoaded != null) AdLoaded(this, EventArgs.Empty); }
		public bool IsLoaded() { return loaded; }
		public void Show()
		{
			Console.WriteLine("Ads: interstitial shown and closed");
			loaded = false;
			if (AdClosed != null) AdClosed(this, EventArgs.Empty);
		}
		public void Destroy() { loaded = false; }
	}
}
