/*
 * Listener hooks that relay purchase completion and validity checks for a sku.
 */
#region
using GoogleMobileAds.Api;
#endregion

namespace GoogleMobileAds.Common
{
	internal interface IInAppPurchaseListener
	{
				void FireOnInAppPurchaseFinished (IInAppPurchaseResult result);

				bool FireIsValidPurchase (string sku);
		}
}
