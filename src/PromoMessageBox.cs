/*
 * Draws a promo dialog with the message, a centered promo button that opens an external page and
 * closes the box, and a close button at the bottom right.
 */
using UnityEngine;

public class PromoMessageBox : MessageBox
{
    protected override void DrawWindow()
    {
        GUILayout.BeginVertical();
        
        // GUI.skin is global and is switched per group: the default skin for the message, the
        // green skin for the promo button and the default skin again for the close button.
        GUI.skin = mainMenu.smallDefaultSkin;
        GUILayout.BeginHorizontal();
        GUILayout.Label(message);
        GUILayout.EndHorizontal();
        
        GUILayout.Space(20);
        
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUI.skin = mainMenu.smallGreenSkin;
        if(GUILayout.Button(LocalizationController.GetText("MessageBox.Promo.Button")))
        {
            Application.OpenURL("https://community.example/promo/1861");
            mainMenu.HideMessageBox();
        }
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        
        // This flexible space pushes the close row to the bottom of the window.
        GUILayout.FlexibleSpace();
                
        GUILayout.BeginHorizontal();
        // With only a leading flexible space, the 110-pixel close button is aligned to the right
        // edge.
        GUILayout.FlexibleSpace();
        GUI.skin = mainMenu.smallDefaultSkin;
        if(GUILayout.Button(LocalizationController.GetText("Button.Close"), GUILayout.Width(110)))
        {
            mainMenu.HideMessageBox();
        }
        GUILayout.EndHorizontal();
        
        GUILayout.EndVertical();
    }
}
