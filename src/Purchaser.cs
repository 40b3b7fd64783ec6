using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;

using CodeStage.AntiCheat.ObscuredTypes;

public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Static, so a Purchaser that is created again reuses an earlier connection and Start skips
    /// initializing a second time.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
    
    /// <summary>
    /// Order matters: BuyCurrency and GetProductIdByIndex index into this array, and
    /// ProcessPurchase maps each position to a coin amount, e.g. index 1 grants 4500.
    /// </summary>
    public static string[] iaps = new string[5] {
        "iap1000coins",
        "iap4500coins",
        "iap8000coins",
        "iap30000coins",
        "iap100000coins"
    };
        
    private Dictionary<string, Product> idToProduct = new Dictionary<string, Product>();

    public static Purchaser instance = null;
    
    void Start()
    {
        instance = this;
        
        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }
    
    public void InitializePurchasing() 
    {   
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }
        
        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        
        // Add a product to sell / restore by way of its identifier, associating the general identifier
        // with its store-specific identifiers.
        for(int i = 0; i < iaps.Length; i++)
        {
            // Consumable, so the same pack can be bought repeatedly and is granted every time.
            builder.AddProduct(iaps[i], ProductType.Consumable);
        }

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }
    
    
    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// An index outside 0..4 throws IndexOutOfRangeException.
    /// </summary>
    public string GetProductIdByIndex(int index)
    {
        return iaps[index];
    }
    
    /// <summary>
    /// Returns an empty string before OnInitialized has run, or for a product that was not
    /// available then. The lookup key is the store-specific id.
    /// </summary>
    public string GetLocalizedPrice(string productId)
    {
        if(idToProduct.ContainsKey(productId))
        {
            // Price string, a space, then the ISO currency code.
            return string.Format("{0} {1}", idToProduct[productId].metadata.localizedPriceString, idToProduct[productId].metadata.isoCurrencyCode);
        }
        
        return string.Empty;
    }

    public void BuyCurrency(int index)
    {
        BuyProductID(iaps[index]);
    }
    
    
    void BuyProductID(string productId)
    {
        // Sent before any check, so failed attempts are counted too.
        @global.gameController.SendMetric("Player", "BuyIap", productId);

        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);
            
            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                // asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                // Code -3 means the product is missing or not purchasable. Code -4 below means the
                // store is not initialized.
                @global.messageBoxController.ShowStandart(LocalizationController.GetText("Error"),
                                                          string.Format("{0}: {1}", LocalizationController.GetText("BuyError"),
                                                                        -3));
                Debug.LogError("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            @global.messageBoxController.ShowStandart(LocalizationController.GetText("Error"),
                                                      string.Format("{0}: {1}", LocalizationController.GetText("BuyError"),
                                                                    -4));
            Debug.LogError("BuyProductID FAIL. Not initialized.");
        }
    }
    
    
    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.LogError("RestorePurchases FAIL. Not initialized.");
            return;
        }
        
        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer || 
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.LogError("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }
    
    
    //  
    // --- IStoreListener
    //
    
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS. Products loaded: " + controller.products.all.Length);
        
        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
        
        // Only products available for purchase get a price entry; the rest are left out of
        // idToProduct.
        for(int i = 0; i < controller.products.all.Length; i++)
        {
            var product = controller.products.all[i];
            if(product.availableToPurchase)
            {
                // Keyed by storeSpecificId, not definition.id.
                idToProduct.Add(product.definition.storeSpecificId, product);
            }
        }
    }
    
    
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason.
        
        Debug.LogError("OnInitializeFailed InitializationFailureReason:" + error);
    }
    
    
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) 
    {
        // A consumable product has been purchased by this user. Fulfill
        // the purchased product based on the identifier of the product.
        
        string productId = args.purchasedProduct.definition.storeSpecificId.ToLower();
        
        Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

        @global.gameController.SendMetric("Buying", "BuyingSuccess", args.purchasedProduct.definition.id);

        // ObscuredInt keeps the amount obscured in memory. An id not in iaps stays at 0 coins.
        ObscuredInt moneyToAdd = 0;
        if(args.purchasedProduct.definition.id == iaps[0]) moneyToAdd = 1000;
        else if(args.purchasedProduct.definition.id == iaps[1]) moneyToAdd = 4500;
        else if(args.purchasedProduct.definition.id == iaps[2]) moneyToAdd = 8000;
        else if(args.purchasedProduct.definition.id == iaps[3]) moneyToAdd = 30000;
        else if(args.purchasedProduct.definition.id == iaps[4]) moneyToAdd = 100000;
        // Coins are added before Complete is returned. Complete tells Unity IAP the purchase is
        // finished, so it is not delivered again on the next launch.
        @global.gameController.GetDBUser().AddMoney(moneyToAdd);

        if(@global.messageBoxController.outOfMoney != null)
            @global.messageBoxController.outOfMoney.OnPurchaseSuccess();

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Is useful when saving purchased products to the cloud, 
        // and when that save is delayed.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        @global.gameController.SendMetric("Buying", "BuyingFailed", string.Format("{0}", (int)failureReason));

        // Cancelling by the player shows no error dialog.
        if(failureReason == PurchaseFailureReason.UserCancelled)
        {
            if(@global.messageBoxController.outOfMoney != null)
                @global.messageBoxController.outOfMoney.OnPurchaseSuccess();
        }
        else
        {
            // The numeric reason picks the text key, e.g. a reason with value 2 looks up
            // PurchaseError2.
            string reasonString = LocalizationController.GetText(string.Format("PurchaseError{0}", (int)failureReason));
                        
            // Falls back to a generic message when no text exists for that reason.
            if(reasonString == Utils.UNKNOWN_LOCALIZATION_TEXT)
                reasonString = LocalizationController.GetText("ErrorUnknown");
            
            if(@global.messageBoxController != null)
            {
                // Hides every open box first so the error is the only one shown.
                @global.messageBoxController.HideAll();
                @global.messageBoxController.ShowStandart(LocalizationController.GetText("Error"),
                                                          string.Format("{0}: {1}", LocalizationController.GetText("OutOfMoneyMessageBox.MessageBox.Error"), reasonString));

                if(@global.messageBoxController.outOfMoney != null)
                    @global.messageBoxController.outOfMoney.OnPurchaseFailed();
            }
        }
        
        // Logged for every failure, including cancellation.
        Debug.LogError(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
