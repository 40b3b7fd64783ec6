/*
 * Shows the game controller's console log in a scroll view. Each entry is drawn as its text in the
 * entry's own colour, followed by its stack text in grey at a fixed height of 30 pixels. The
 * buttons below either clear the log through the game controller or close the box.
 */
using UnityEngine;

public class ConsoleMessageBox : MessageBox {
    private Vector2 scrollPos;
    
    protected override void DrawWindow() {
        GUI.skin = mainMenu.defaultSkin;
        GUILayout.BeginVertical();
        scrollPos = GUILayout.BeginScrollView(scrollPos);
        for (int i = 0; i < @global.gameController.GetConsoleMessageCount(); i++) {
            ConsoleMessage cm = @global.gameController.GetConsoleMessage(i);
            GUI.color = cm.color;
            GUILayout.BeginHorizontal();
            GUILayout.Label(cm.text);
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
            GUI.color = Color.grey;
            GUILayout.BeginHorizontal();
            GUILayout.Label(cm.stackText, GUILayout.Height(30));
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
        }
        GUILayout.EndScrollView();
        scrollPos = Utils.ScrollUpdate(scrollPos);
        // Resets the colour to white so the last entry's colour does not tint the buttons.
        GUI.color = Color.white;
        GUI.skin = mainMenu.smallDefaultSkin;
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Clear")) {
            @global.gameController.ClearConsoleMessages();
        }
        if (GUILayout.Button(LocalizationController.GetText("CreateFight.BackToMenu"))) {
            mainMenu.HideMessageBox();
        }
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();
    }
}
