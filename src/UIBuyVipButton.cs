/*
 * Labels the VIP purchase button with its price and duration. When pressed, it compares the user's
 * money with the VIP item's price and either buys it or shows the out-of-money box. The button
 * label is left unchanged when no VIP item exists.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CodeStage.AntiCheat.ObscuredTypes;

public class UIBuyVipButton : MonoBehaviour
{
    public Text buyButtonText;

    void Start()
    {
        Item item = @global.gameController.GetVipItem();

        if (item != null)
        {
            // Seven space-separated parts: buy text, duration text, price, currency, "by" text,
            // term, day text; with a price of 100 and a term of 30, those numbers fill the third
            // and sixth places.
            string text = string.Format("{0} {1} {2} {3} {4} {5} {6}", 
                LocalizationController.GetText("Market.BuyItem"),
                LocalizationController.GetText("Market.DurationDayFor"),
                item.GetPrice(),
                LocalizationController.GetText("Currency.Monets"),
                LocalizationController.GetText("Market.DurationBy"),
                item.GetSrok(),
                LocalizationController.GetText("Market.DurationDay"));
            buyButtonText.text = text;
        }
    }

    public void BuyVip()
    {
        User dbUser = @global.gameController.GetDBUser();
        Item item = @global.gameController.GetVipItem();
        // Without a VIP item there is nothing to buy, as in Start.
        if (item == null)
        {
            return;
        }
        ObscuredInt oldMoney = dbUser.GetMoney();
        ObscuredInt cost = item.GetPrice();

        // This feedback follows the null check, so a missing item produces no sound and leaves the
        // message boxes open.
        @global.panelController.menu.PlayButtonClickSound();
        @global.messageBoxController.HideAll();

        // Money equal to the cost is enough, so a user with exactly 100 can buy a 100-coin item.
        if (oldMoney >= cost)
        {
            @global.gameController.BuyVIP(item);
        }
        else
        {
            @global.messageBoxController.ShowOutOfMoney(false, LocalizationController.GetText("DB.Item.Error14"));
        }
    }
}
