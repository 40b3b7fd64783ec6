/*
 * Offers a VIP purchase and waits for the player to confirm it, unlike the base buy box, which
 * buys as soon as it opens. OnShow only caches the database user and does not call the base
 * OnShow, so opening the box starts no purchase. While state is still DBError.Unknown, a buy
 * button is drawn. Pressing it compares the user's money with the price and then either starts
 * BuyVIP or opens the out-of-money box.
 */
using UnityEngine;

public class BuyVipMessageBox : DBBuyMessageBox {
    private User user;
    
    protected override void OnShow() {
        user = @global.gameController.GetDBUser();
    }

    protected override void DrawWindow() {
        GUILayout.Label(message);
        GUILayout.Space(10);
        if (state == DBError.Unknown) {
            GUILayout.BeginVertical();
            GUILayout.Space(20);
            var btnText = string.Format("{0} {1} {2} {3} {4} {5} {6}",
                LocalizationController.GetText("Market.BuyItem"), LocalizationController.GetText("Market.DurationDayFor").ToUpper(), item.GetPrice(), LocalizationController.GetText("Currency.Monets").ToUpper(),
                LocalizationController.GetText("Market.DurationBy").ToUpper(), item.GetSrok(), LocalizationController.GetText("Market.DurationDay").ToUpper());
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            // Disabling the button once a purchase has started stops a second click from sending
            // another BuyVIP call; GUI.enabled is set back to true after the group so later
            // controls stay clickable.
            GUI.enabled = !buyPressed;
            if (GUILayout.Button(btnText)) {
                int money = user.GetMoney();
                int price = item.GetPrice();
                // Equal amounts are enough, so 100 money against a price of 100 goes ahead.
                if (money >= price) {
                    buyPressed = true;
                    mainMenu.GetGameController().BuyVIP(item);
                    timeOut = Time.time + 20f;
                }
                else {
                    mainMenu.ShowOutOfMoneyMessageBox(LocalizationController.GetText("MessageBox.Header"), LocalizationController.GetText("DB.Item.Error14"), 310, 250);
                }
            }
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
            GUILayout.EndVertical();
            GUI.enabled = true;
        }

        GUILayout.FlexibleSpace();
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        // Close is hidden only while a purchase is pending and no result has arrived yet.
        if (state != DBError.Unknown || buyPressed == false) {
            GUI.skin = mainMenu.smallDefaultSkin;
            if (GUILayout.Button(LocalizationController.GetText("Button.Close"), GUILayout.Width(110))) {
                mainMenu.HideMessageBox();
            }
        }

        GUILayout.EndHorizontal();
    }
}
