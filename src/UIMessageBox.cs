/*
 * Base for the message boxes: stores header and message text, writes them into the optional Text
 * fields, closes all boxes through the controller, then raises onClosed. Think runs every frame
 * and closes the box on Escape.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIMessageBox : MonoBehaviour {
	
	public Text headerText;
	public Text messageText;

	public MessageBox showMessageBoxOnClose;

	private string header = string.Empty;
	private string message = string.Empty;

	[System.NonSerialized]
	public UnityEvent onClosed;

	public void Show(string headerText,string messageText){
		
		this.header = headerText;
		this.message = messageText;
		
		// This calls the virtual Show, so a subclass override runs and must call base.Show for the
		// texts to be written.
		Show ();
	}
	protected virtual void Show(){
		
		if (this.headerText != null) {
			this.headerText.text = header;
		}
		
		if (this.messageText != null) {
			this.messageText.text = message;
		}

	}

	public virtual void Close(){

        @global.messageBoxController.HideAll ();

		if (onClosed != null)
			onClosed.Invoke ();


	}

	public virtual void OnButonClose(){

		// Falls back to the level controller's click sound when no menu exists.
		if (@global.panelController != null && @global.panelController.menu != null) {
			@global.panelController.menu.PlayButtonClickSound ();
		} else {
			if(@global.gameController.GetLevelController() != null){
				@global.gameController.GetLevelController().PlayButtonClickSound();
			}
		}

		Close ();

	}

	protected void Update(){
		Think ();
	}

	public virtual void Think(){

		if (Input.GetKeyUp (KeyCode.Escape) && @global.messageBoxController.IsMessageBoxShowed ()) {
			Close ();
		}
	}

}
