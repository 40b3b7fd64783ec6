/*
 * Shows a level-shortfall message with a close button. When the controller reports the isVK or
 * isMobile flag and the user is not VIP, it adds a button that records a metric and opens the VIP
 * purchase box.
 */
using UnityEngine;

public class OutOfLevelMessageBox : MessageBox
{
	protected override void DrawWindow()
	{
		GUI.skin = mainMenu.smallDefaultSkin;
		GUILayout.BeginVertical();

		GUILayout.BeginHorizontal();
		GUILayout.Label(message);
		GUILayout.EndHorizontal();

		GUILayout.Space(10);

		// Both the platform check and the VIP check must pass for the VIP button to appear;
		// otherwise only the message and the close button are drawn.
		if (global.gameController.isVK || global.gameController.isMobile)
		{
			if (!global.gameController.IsVIP())
			{
				GUI.skin = mainMenu.smallGreenSkin;
				GUILayout.BeginHorizontal();
				if (GUILayout.Button(LocalizationController.GetText("MainMenu.GetVip")))
				{
					global.gameController.SendScreenMetric("Popup.OutOfLevelMessageBox.GetVip");
					mainMenu.ShowBuyVipMessageBox(LocalizationController.GetText("MainMenu.GetVip"), LocalizationController.GetText("MessageBox.BuyVip.Text"), 410, 280);
				}
				GUILayout.EndHorizontal();
			}
		}

		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUI.skin = mainMenu.smallDefaultSkin;
		if(GUILayout.Button(LocalizationController.GetText("Button.Close"), GUILayout.Width(110)))
		{
			mainMenu.HideMessageBox();
		}
		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
	}
}
