/*
 * Banner operations: create a view with unit id, size and position, then load, show, hide or
 * destroy it.
 */
#region
using GoogleMobileAds.Api;
#endregion

namespace GoogleMobileAds.Common
{
	internal interface IGoogleMobileAdsBannerClient
	{
				void CreateBannerView (string adUnitId, AdSize adSize, AdPosition position);

				void LoadAd (AdRequest request);

				void ShowBannerView ();

				void HideBannerView ();

				void DestroyBannerView ();
		}
}
