/*
 * Shows a social prompt with invite and join-group buttons plus a close button. Each action button
 * first stores "1" in the user's settings under its metric key and saves them, then sends a screen
 * metric. It then asks the hosting web page to act: an external web call for invites, or
 * JavaScript that opens a new window for the group.
 */
using UnityEngine;

public class SocialMessageBox : MessageBox
{
	protected override void DrawWindow()
	{
		// The user is fetched again each time the window is drawn.
		User user = global.gameController.GetDBUser();
		GUILayout.BeginVertical();

		GUI.skin = mainMenu.smallDefaultSkin;
		GUILayout.BeginHorizontal();
		GUILayout.Label(message);
		GUILayout.EndHorizontal();

		GUILayout.Space(10);
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUI.skin = mainMenu.smallGreenSkin;
		if (GUILayout.Button(LocalizationController.GetText("Button.InviteFriends"))) {
			user.SetSettingsValueForKey(METRIC.SOCIAL_POPUP_ADD_FRIENDS, "1");
			user.UpdateSettings();
			global.gameController.SendScreenMetric("Popup.SocialInvite.AddFriends");
			global.gameController.ExternalWebCall("InviteFrends");
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if (GUILayout.Button(LocalizationController.GetText("Button.ConnectToGroup"))) {
			user.SetSettingsValueForKey(METRIC.SOCIAL_POPUP_JOIN_GROUP, "1");
			user.UpdateSettings();
			global.gameController.SendScreenMetric("Popup.SocialInvite.JoinGroup");
			Application.ExternalEval("window.open('http://social.example/group','Группа ВК')");
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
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
