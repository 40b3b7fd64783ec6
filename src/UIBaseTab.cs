/*
 * Base for menu tabs that offers empty activation hooks for subclasses to override, plus a helper
 * that sets the character image from the snap control for a skin index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIBaseTab : MonoBehaviour 
{
    public Image characterImage;
    public ScrollSnap snap;

	public virtual void OnBecomeActive()
    {
	}
	
	public virtual void OnBecomeInactive()
    {
	}

    /// <summary>
    /// Escape only opens the main menu when no message box is showing, so the key does not leave
    /// the tab under an open dialog.
    /// </summary>
    protected void CheckBackButton()
    {
        if (Input.GetKeyUp(KeyCode.Escape) &&
            !@global.messageBoxController.IsMessageBoxShowed())
        {
            @global.panelController.OpenMainMenu();
        }
    }
		
	protected void SetCharacterImage(int skin)
	{
		characterImage.sprite = snap.GetImageBySkin(skin);
	}
}
