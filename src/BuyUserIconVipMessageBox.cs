/*
 * Shows the message, a green button that opens the VIP purchase box and a Close button that hides
 * the message box, then restores the default and small default skins around them.
 */
using UnityEngine;

public class BuyUserIconVipMessageBox : MessageBox
{
    protected override void DrawWindow()
    {
        // Message
        GUILayout.Label(message);
        GUILayout.Space(10);

        GUI.skin = mainMenu.greenSkin;
        if (GUILayout.Button(LocalizationController.GetText("MainMenu.GetVip")))
        {
            // This button does not call HideMessageBox itself; only Close does.
            mainMenu.ShowBuyVipMessageBox(LocalizationController.GetText("MainMenu.GetVip"), LocalizationController.GetText("MessageBox.BuyVip.Text"), 410, 280);
        }
        GUI.skin = mainMenu.defaultSkin;

        GUILayout.BeginHorizontal();

        GUILayout.FlexibleSpace();

        GUI.skin = mainMenu.smallDefaultSkin;
        if (GUILayout.Button(LocalizationController.GetText("Button.Close"), GUILayout.Width(110)))
        {
            mainMenu.HideMessageBox();
        }

        GUILayout.EndHorizontal();
    }
}
