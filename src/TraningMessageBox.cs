/*
 * Draws an immediate-mode GUI message box that holds the message, a green button, and a close
 * button on the right. The green button sends a screen metric and then starts training on the
 * default arena. The skin is set just before each section, so each control takes the skin assigned
 * above it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TraningMessageBox : MessageBox
{
    protected override void DrawWindow()
    {
        GUI.skin = mainMenu.smallDefaultSkin;
        GUILayout.BeginVertical();
        GUILayout.BeginHorizontal();
        GUILayout.Label(message);
        GUILayout.EndHorizontal();
        GUILayout.Space(10);

        GUI.skin = mainMenu.smallGreenSkin;
        GUILayout.BeginHorizontal();
        if (GUILayout.Button(LocalizationController.GetText("MessageBox.Traning.Button")))
        {
            @global.gameController.SendScreenMetric("Popup.TraningMessageBox.StartTraning");
            @global.gameController.StartTraning(@global.gameController.GetDefaultArena());
        }
        GUILayout.EndHorizontal();

        GUILayout.FlexibleSpace();

        GUILayout.BeginHorizontal();
        // The flexible space before the close button pushes it to the right edge of its row.
        GUILayout.FlexibleSpace();

        GUI.skin = mainMenu.smallDefaultSkin;
        if (GUILayout.Button(LocalizationController.GetText("Button.Close"), GUILayout.Width(110)))
        {
            mainMenu.HideMessageBox();
        }
        GUILayout.EndHorizontal();

        GUILayout.EndVertical();
    }
}
