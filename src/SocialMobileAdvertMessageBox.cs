/*
 * Draws a message box that advertises a mobile app. The top button, the green open button and
 * OpenURL all lead to the same store page. The close button hides the box through the main menu.
 */
using UnityEngine;

public class SocialMobileAdvertMessageBox : MessageBox
{
	protected override void DrawWindow()
	{		
		GUI.skin = @global.gameController.buttonFullSkin;
		
		// The isVK flag chooses which advert button content is drawn.
		if(@global.gameController.isVK)
		{
			if(GUILayout.Button(mainMenu.mobileAdvert))
			{
				OpenURL();
			}
		}		
		else 
		{
			if(GUILayout.Button(mainMenu.mobileAdvertEng))
			{
				OpenURL();
			}
		}
		
		GUI.skin = mainMenu.smallGreenSkin;
		
		// The flexible space pushes the button row to the bottom of the window.
		GUILayout.FlexibleSpace();
		
		GUILayout.BeginHorizontal();
		
		if(GUILayout.Button(LocalizationController.GetText("MessageBox.SocialMobileAdvert.OpenButton")))
		{
			OpenURL();
		}
		
		// This space keeps the open button on the left and the close button on the right.
		GUILayout.FlexibleSpace();
		
		GUI.skin = mainMenu.smallDefaultSkin;
		
		if(GUILayout.Button(LocalizationController.GetText("Button.Close"), GUILayout.Width(110)))
		{
			mainMenu.HideMessageBox();
		}
				
		GUILayout.EndHorizontal();
	}
	
	private void OpenURL()
	{
		Application.OpenURL ("http://play.google.com/store/apps/details?id=com.example.mobilegame");
	}
}
