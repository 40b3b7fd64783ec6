/*
 * Asks for a room's password and joins the room when the typed text matches the password field set
 * by the caller. A match leaves the main menu, reports the room's arena to metrics and joins
 * through the network controller. A mismatch replaces this box with an invalid-password message.
 */
using UnityEngine;

public class InputRoomPasswordMessageBox : MessageBox {
    public RoomInfo room;
    public string password = string.Empty;
    private string inputPassword = string.Empty;
    
    protected override void DrawWindow() {
        GUILayout.BeginVertical();
        GUILayout.Label(message);
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.Label(LocalizationController.GetText("Fights.InputPassword"));
        // Typed input is capped at 16 characters.
        inputPassword = GUILayout.TextField(inputPassword, 16, GUILayout.MaxWidth(80));
        if (GUILayout.Button(LocalizationController.GetText("Button.Join"))) {
            if (inputPassword == password) {
                mainMenu.Exit();
                // The explicit string cast throws if the room's "arena" property holds a value
                // that is not a string.
                @global.gameController.SendMetric("Player", "JoinArena", (string)room.customProperties["arena"]);
                @global.networkController.JoinRoom(room);
            } else {
                mainMenu.HideMessageBox();
                mainMenu.ShowMessageBox(LocalizationController.GetText("MessageBox.Header"), LocalizationController.GetText("Fights.InvalidPassword"), 200, 170);
            }
        }
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUI.skin = mainMenu.smallDefaultSkin;
        if (GUILayout.Button(LocalizationController.GetText("Button.Close"), GUILayout.Width(110))) {
            mainMenu.HideMessageBox();
        }
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();
    }
}
