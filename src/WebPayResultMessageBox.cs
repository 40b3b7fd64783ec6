/*
 * Draws the message and a right-aligned cancel button that hides the box through mainMenu.
 */
using UnityEngine;

public class WebPayResultMessageBox : MessageBox
{
    private float waitTime = 0;
	
    protected override void DrawWindow()
	{
        GUILayout.BeginVertical();
        
        GUILayout.Label(message);
        
        GUILayout.Space(10);
        GUILayout.FlexibleSpace();
        
        GUILayout.BeginHorizontal();
        
        // The cancel button stays disabled until Time.time passes waitTime. For example, with
        // waitTime set to 5 it becomes usable after five seconds of game time.
        GUI.enabled = waitTime < Time.time;
        
        GUILayout.FlexibleSpace();
	    
	    if(GUILayout.Button(LocalizationController.GetText("Button.Cancel"))) 
	    {
	        mainMenu.HideMessageBox();
	    }
        
        GUILayout.EndHorizontal();
        
        // GUI.enabled is global state, so it is reset here so that later controls are not drawn
        // disabled.
        GUI.enabled = true;
        
        GUILayout.EndVertical();
	}
}
