/*
 * Message box that shows only its message text, without buttons.
 */
using UnityEngine;

public class BlockedMessageBox : MessageBox
{
    protected override void DrawWindow()
    {
        // Message
        GUILayout.Label(message);
        GUILayout.Space(10);
    }
}
