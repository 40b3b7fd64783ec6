/*
 * Lets the player switch between English and Russian. Each button stores the language in the
 * user's settings, saves them, reloads localization text and disconnects from Photon before
 * closing the box. Both branches repeat the same steps; only the language value differs.
 */
using UnityEngine;

using Photon;

public class SelectLanguageMessageBox : MessageBox
{
	protected override void DrawWindow()
	{
		GUI.skin = mainMenu.smallDefaultSkin;
		GUILayout.BeginVertical();
		GUILayout.Space(20);

		GUI.skin = mainMenu.smallGreenSkin;
		GUILayout.BeginHorizontal();
		if (GUILayout.Button(LocalizationController.GetText("English")))
		{
			global.gameController.GetDBUser().SetSettingsValueForKey(SETTINGS.LANG, LANGUAGE.ENGLISH);
			global.gameController.GetDBUser().UpdateSettings();
			LocalizationController.Load(LANGUAGE.ENGLISH);
			PhotonNetwork.Disconnect();
			mainMenu.HideMessageBox();
		}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		if (GUILayout.Button(LocalizationController.GetText("Russian")))
		{
			global.gameController.GetDBUser().SetSettingsValueForKey(SETTINGS.LANG, LANGUAGE.RUSSIAN);
			global.gameController.GetDBUser().UpdateSettings();
			LocalizationController.Load(LANGUAGE.RUSSIAN);
			PhotonNetwork.Disconnect();
			mainMenu.HideMessageBox();
		}
		GUILayout.EndHorizontal();

		GUILayout.EndVertical();
	}
}
