/*
 * Replaces the base layout with a scrollable view of the news text and a Close button in the main
 * menu's small skin; it always closes through the main menu, so that owner must exist.
 */
using UnityEngine;

public class NewsMessageBox : MessageBox
{
	private Vector2 scrollPos;
	
	protected override void DrawWindow()
	{
		GUI.skin = mainMenu.smallDefaultSkin;
		
		GUILayout.BeginVertical();
		
		scrollPos = GUILayout.BeginScrollView(scrollPos);
			GUILayout.BeginHorizontal();
				GUILayout.Label(message);
			GUILayout.EndHorizontal();
		GUILayout.EndScrollView();
		scrollPos = Utils.ScrollUpdate(scrollPos);
		
		GUI.skin = mainMenu.smallDefaultSkin;
		
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if (GUILayout.Button(LocalizationController.GetText("Button.Close"), GUILayout.Width(110)))
		{
			mainMenu.HideMessageBox();
		}
		GUILayout.EndHorizontal();
		
		GUILayout.EndVertical();
	}
}
