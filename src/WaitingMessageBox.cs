/*
 * Draws only the message, a gap and an empty row, so this box has no button to dismiss it.
 */
using UnityEngine;

public class WaitingMessageBox : MessageBox
{
    private bool finished = false;
    
	protected override void DrawWindow()
	{
		GUILayout.Label(message);
        
        GUILayout.Space(10);
                
		GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
	}
}
