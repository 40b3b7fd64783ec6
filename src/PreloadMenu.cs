/*
 * Shows a message box over this screen. ShowMessageBox builds and opens the box and sets a flag,
 * and OnGUI then draws it on every GUI pass.
 */
using UnityEngine;
using System;

public class PreloadMenu : MonoBehaviour
{
    public GUISkin skinDark;
    
    private bool showMessageBox;
    private MessageBox messageBox;

    public void ShowMessageBox(String headerText, String messageText, int w, int h)
    {
        // The box is always a QuitMessageBox, so its button quits the application.
        messageBox = new QuitMessageBox();
        messageBox.Init();
        messageBox.Show(headerText, messageText, w, h, string.Empty);
        showMessageBox = true;
    }
        
    void OnGUI()
    {
        if(showMessageBox && messageBox != null)
            messageBox.DrawGUI();
    }

    public bool IsMessageBoxOn()
    {
        return showMessageBox;
    }
}
