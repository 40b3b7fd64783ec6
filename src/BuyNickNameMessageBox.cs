/*
 * Purchase dialog for a nickname change. While state is DBError.Unknown it shows a button with the
 * item's price in coins. On click it checks the user's money: with enough, it sets buyPressed,
 * asks the game controller to buy the item and sets timeOut 20 seconds ahead. Otherwise it closes
 * and opens the out-of-money box. The Close button is hidden while a purchase is pending and state
 * is still Unknown.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class BuyNickNameMessageBox : DBBuyMessageBox
{
    protected override void OnShow()
    {
    }

    protected override void DrawWindow()
    {
        GUI.skin = mainMenu.smallDefaultSkin;
        // Message
        GUILayout.BeginHorizontal();
        GUILayout.Label(message);
        GUILayout.EndHorizontal();
        GUILayout.Space(10);

        GUI.skin = mainMenu.smallGreenSkin;
        if (state == DBError.Unknown)
        {
            GUILayout.BeginVertical();

            DrawItemButton(item);

            GUILayout.EndVertical();
            GUI.enabled = true;
        }

        GUILayout.FlexibleSpace();

        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();

        // Hiding Close while buyPressed is set and state is Unknown keeps the box open until the
        // state changes.
        if (state != DBError.Unknown || buyPressed == false)
        { 
            GUI.skin = mainMenu.smallDefaultSkin;
            if (GUILayout.Button(LocalizationController.GetText("Button.Close"), GUILayout.Width(110)))
            {
                mainMenu.HideMessageBox();
            }
        }

        GUILayout.EndHorizontal();
    }

    private void DrawItemButton(Item item)
    {
        string text = string.Format("{0} {1}", LocalizationController.GetText("MessageBox.BuyNickName.Text"), item.GetPrice());
        text = string.Format("{0} {1}", text, LocalizationController.GetText("Currency.Monets").ToUpper());

        GUILayout.BeginHorizontal();

        GUILayout.FlexibleSpace();

        // The button is disabled once a purchase starts, so BuyNickName cannot be sent twice from
        // this box.
        GUI.enabled = !buyPressed;
        if (GUILayout.Button(text))
        {
            User user = @global.gameController.GetDBUser();
            ObscuredInt money = user.GetMoney();
            ObscuredInt price = item.GetPrice();
            // Equal amounts allow the purchase: 100 coins against a price of 100 succeeds.
            if (money >= price)
            {
                buyPressed = true;
                mainMenu.GetGameController().BuyNickName(item);
                timeOut = Time.time + 20;
            }
            else
            {
                mainMenu.HideMessageBox();
                mainMenu.ShowOutOfMoneyMessageBox(LocalizationController.GetText("MessageBox.Header"), LocalizationController.GetText("DB.Item.Error14"), 310, 250);
            }
        }

        GUILayout.FlexibleSpace();

        GUILayout.EndHorizontal();
    }
}
