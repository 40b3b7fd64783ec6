/*
 * Exposes a purchase result's product id and a call to finish it.
 */
#region
using GoogleMobileAds.Api;
#endregion

namespace GoogleMobileAds.Api
{
	  public interface IInAppPurchaseResult
		{
				void FinishPurchase ();

				string ProductId { get; }
		}
}
