/*
 * Draws the message and a single close button in the menu skin. Pressing the button quits the
 * application instead of only hiding the box.
 */
using UnityEngine;

public class QuitMessageBox : MessageBox
{
    protected override void DrawWindow()
    {
        GUI.skin = @global.gameController.menuSkin;
        
        GUILayout.BeginVertical();
        
        GUILayout.BeginHorizontal();
        GUILayout.Label(message);
        GUILayout.EndHorizontal();
        
        // The flexible space pushes the button row to the bottom.
        GUILayout.FlexibleSpace();
        
        GUILayout.BeginHorizontal();
        // The leading space right-aligns the 120-pixel button.
        GUILayout.FlexibleSpace();
        
        if(GUILayout.Button(LocalizationController.GetText("Button.Close"), GUILayout.Width(120))) 
        {
            Application.Quit();
        }

        GUILayout.EndHorizontal();
        
        GUILayout.EndVertical();
    }
}
