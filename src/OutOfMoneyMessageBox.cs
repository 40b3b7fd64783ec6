/*
 * Shows a not-enough-money message with a close button; under the isVK or isMobile flags it adds a
 * button that records a metric and opens the credit payment box with an empty body.
 */
using UnityEngine;

public class OutOfMoneyMessageBox : MessageBox
{
	protected override void DrawWindow()
	{
		GUI.skin = mainMenu.smallDefaultSkin;
		GUILayout.BeginVertical();

		GUILayout.BeginHorizontal();
		GUILayout.Label(message);
		GUILayout.EndHorizontal();

		GUILayout.Space(10);

		if (global.gameController.isVK || global.gameController.isMobile)
		{
			GUILayout.BeginHorizontal();
			GUI.skin = mainMenu.smallGreenSkin;
			if(GUILayout.Button(LocalizationController.GetText("Button.PayCredits")))
			{
				global.gameController.SendScreenMetric("Popup.OutOfMoney.PayCredits");
				mainMenu.ShowPayCredidsMessageBox(LocalizationController.GetText("MessageBox.PayCredits.Header"), string.Empty, 850, 350);
			}
			// The skin is reset after the green button, and the close button below sets its own
			// small skin.
			GUI.skin = mainMenu.defaultSkin;
			GUILayout.EndHorizontal();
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
