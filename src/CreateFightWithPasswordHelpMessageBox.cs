/*
 * Asks a yes-or-no question given as the message. Yes leaves the main menu, reloads the current
 * level through the game controller and hides the box; No only hides the box.
 */
using UnityEngine;

public class CreateFightWithPasswordHelpMessageBox : MessageBox {
    
    protected override void DrawWindow() {
        GUILayout.BeginVertical();
        GUILayout.Label(message);
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        if (GUILayout.Button(LocalizationController.GetText("Button.Yes"), GUILayout.Width(70))) {
            mainMenu.Exit();
            @global.gameController.LoadCurrentLevel();
            mainMenu.HideMessageBox();
        }
        GUILayout.FlexibleSpace();
        if (GUILayout.Button(LocalizationController.GetText("Button.No"), GUILayout.Width(70))) {
            mainMenu.HideMessageBox();
        }        
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();
    }
}
