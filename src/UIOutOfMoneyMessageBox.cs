/*
 * Coin-shop popup that lists five in-app coin packs and starts store purchases. On each Show it
 * fills the button labels with store prices when the store knows them, and it shows which account
 * is signed in. A purchase disables the buttons behind an activity indicator until one of the
 * public purchase callbacks or the error path resets it. Error and no-internet notices replace
 * this box and receive onCloseEvent, which reopens it with the same message through
 * ShowOutOfMoney.
 */
using UnityEngine;
using System;
using Soomla;
using Soomla.Store;
using Soomla.Store.IAP;
using UnityEngine.UI;

public class UIOutOfMoneyMessageBox : UIMessageBox
{
    public RectTransform activityIndicator;
    public Text buttonText1000;
    public Text buttonText4500;
    public Text buttonText8000;
    public Text buttonText30000;
    public Text buttonText100000;
    public Text accountText;

	public RectTransform[] buttonTextMasks;

    private AudioClip sndMoney;
    /// <summary>
    /// Shared close callback for the notices this box opens; Start wires it to
    /// ShowOutOfMoneyInstanly.
    /// </summary>
    private UnityEngine.Events.UnityEvent onCloseEvent = new UnityEngine.Events.UnityEvent();

    void Start()
    {
        Utils.LoadSound("Sounds/Player/bonus_money", out sndMoney);

        onCloseEvent.AddListener(ShowOutOfMoneyInstanly);

        ShowActivityIndicator(false);
    }

    protected override void Show()
    {
        base.Show();
        buttonText1000.text = GetDescriptionForItem(IapAssets.COIN_1000_PACK.ItemId, 1000);
        buttonText4500.text = GetDescriptionForItem(IapAssets.COIN_4500_PACK.ItemId, 4500);
        buttonText8000.text = GetDescriptionForItem(IapAssets.COIN_8000_PACK.ItemId, 8000);
        buttonText30000.text = GetDescriptionForItem(IapAssets.COIN_30000_PACK.ItemId, 30000);
        buttonText100000.text = GetDescriptionForItem(IapAssets.COIN_100000_PACK.ItemId, 100000);

        // The user name is shown only for an authenticated current user; otherwise a localized
        // not-signed-in text follows the same prefix.
        String userName = Parse.ParseUser.CurrentUser != null && Parse.ParseUser.CurrentUser.IsAuthenticated
            ? Parse.ParseUser.CurrentUser.Username
            : LocalizationController.GetText("OutOfMoneyMessageBox.MessageBox.accountTextNo.Auth");
        accountText.text = string.Format("{0}: {1}", LocalizationController.GetText("OutOfMoneyMessageBox.MessageBox.accountText.Auth"), userName);
    }

    /// <summary>
    /// Starts with a fallback such as "1000 &lt;currency&gt;" and replaces it only when the store
    /// has the product and a non-empty market price. The result then reads "1000 &lt;currency in
    /// lowercase&gt; &lt;day-for text&gt; &lt;price&gt;". Only VirtualItemNotFoundException is
    /// caught, and the cast assumes each pack is bought through the market.
    /// </summary>
    private string GetDescriptionForItem(string itemId, int qty)
    {
        string descriptionForItem = string.Format("{0} {1}", qty, LocalizationController.GetText("Currency.Monets")); //if error
        try
        {
            PurchasableVirtualItem purchasableItem = StoreInfo.GetPurchasableItemWithProductId(itemId);
            if (purchasableItem != null)
            {
                MarketItem mi = ((PurchaseWithMarket)purchasableItem.PurchaseType).MarketItem;
                if (!String.IsNullOrEmpty(mi.MarketPriceAndCurrency))
                {
                    descriptionForItem = string.Format("{0} {1} {2} {3}", qty, LocalizationController.GetText("Currency.Monets").ToLower(),
                                         LocalizationController.GetText("Market.DurationDayFor"), mi.MarketPriceAndCurrency);
                }
            }
        }
        catch (VirtualItemNotFoundException e)
        {
            Debug.Log("Purchase item is not found! " + e.Message);
        }
        return descriptionForItem;
    }

    /// <summary>
    /// Each Button is found as the parent of its label Text. state true blocks new purchases while
    /// one is pending, hides the text masks and shows the spinner.
    /// </summary>
    public void ShowActivityIndicator(bool state)
    {
        buttonText1000.transform.parent.GetComponent<Button>().interactable = !state;
        buttonText4500.transform.parent.GetComponent<Button>().interactable = !state;
        buttonText8000.transform.parent.GetComponent<Button>().interactable = !state;
        buttonText30000.transform.parent.GetComponent<Button>().interactable = !state;
        buttonText100000.transform.parent.GetComponent<Button>().interactable = !state;
		
		activityIndicator.gameObject.SetActive(state);
        for (int i=0;i<buttonTextMasks.Length; i++)
        {
            buttonTextMasks[i].gameObject.SetActive(!state);
        }
    }

    public void OnBuy1000Coins()
    {
        global.panelController.menu.PlayButtonClickSound();
        BuyItemId(IapAssets.COIN_1000_PACK.ItemId);
    }

    public void OnBuy4500Coins()
    {
        global.panelController.menu.PlayButtonClickSound();
        BuyItemId(IapAssets.COIN_4500_PACK.ItemId);
    }

    public void OnBuy8000Coins()
    {
        global.panelController.menu.PlayButtonClickSound();
        BuyItemId(IapAssets.COIN_8000_PACK.ItemId);
    }

    public void OnBuy30000Coins()
    {
        global.panelController.menu.PlayButtonClickSound();
        BuyItemId(IapAssets.COIN_30000_PACK.ItemId);
    }

    public void OnBuy100000Coins()
    {
        global.panelController.menu.PlayButtonClickSound();
        BuyItemId(IapAssets.COIN_100000_PACK.ItemId);
    }

    private void BuyItemId(string itemId)
    {
        // Stops before any metric or purchase when offline; the notice is given onCloseEvent,
        // which reopens this box.
        if (global.messageBoxController.ShowMessageBoxIfInternetIsNotReachable(onCloseEvent))
        {
            return;
        }

        global.gameController.SendMetric("Player", "BuyIap", itemId);
        ShowActivityIndicator(true);
        try
        {
            // The indicator stays on after this call returns. Only the purchase callbacks below or
            // the catch turn it off.
            StoreInventory.BuyItem(itemId);
        }
        catch (VirtualItemNotFoundException e)
        {
            ShowActivityIndicator(false);
            Debug.LogError("[OnBuyCoins] error: " + e.Message);
            ShowError(LocalizationController.GetText("OutOfMoneyMessageBox.MessageBox.ErrorInvalidProduct")); //iap error
        }
    }

    public void OnPurchaseSuccess()
    {
        ShowActivityIndicator(false);
        global.audioController.PlayAudio(sndMoney);
    }

    public void OnPurchaseCanceled()
    {
        ShowActivityIndicator(false);
    }

    public void OnPurchaseFailed()
    {
        ShowActivityIndicator(false);
    }

    public void ShowError(string text)
    {
        global.messageBoxController.HideAll();
        global.messageBoxController.ShowStandart(LocalizationController.GetText("Error"), text, onCloseEvent);
    }

    /// <summary>
    /// ShowOutOfMoney with true runs HideAll first. It passes the current messageText, so the
    /// reopened box shows the same message.
    /// </summary>
    private void ShowOutOfMoneyInstanly()
    {
        global.messageBoxController.ShowOutOfMoney(true, messageText.text);
    }

}
