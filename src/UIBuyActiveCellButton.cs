/*
 * Labels a purchase button with localized text and the price of the active-cell item. When
 * pressed, it tries to buy that item with the user's money. The click sound plays and all message
 * boxes close before the item is checked, so both still happen when no item exists.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CodeStage.AntiCheat.ObscuredTypes;

public class UIBuyActiveCellButton : MonoBehaviour
{
    public Text buyButtonText;

    void Start()
    {
        Item item = @global.gameController.GetBuyActiveCellItem();

        if (item != null)
        {
            // Joins four parts with spaces, in this order: buy text, duration text, price,
            // currency name.
            string text = string.Format("{0} {1} {2} {3}", 
                LocalizationController.GetText("Market.BuyItem"),
                LocalizationController.GetText("Market.DurationDayFor"),
                item.GetPrice(),
                LocalizationController.GetText("Currency.Monets"));
            buyButtonText.text = text;
        }
    }

    public void BuyCell()
    {
        User dbUser = @global.gameController.GetDBUser();
        Item item = @global.gameController.GetBuyActiveCellItem();
        ObscuredInt oldMoney = dbUser.GetMoney();

        @global.panelController.menu.PlayButtonClickSound();
        @global.messageBoxController.HideAll();

        if (item == null)
        {
            return;
        }

        // With enough money the purchase goes to the game controller. Otherwise the out-of-money
        // box opens with a localized error text.
        if (oldMoney >= item.prefab.price)
        {
            @global.gameController.BuyItem(item);
        }
        else
        {
            @global.messageBoxController.ShowOutOfMoney(false, LocalizationController.GetText("DB.Item.Error14"));
        }
    }
}
