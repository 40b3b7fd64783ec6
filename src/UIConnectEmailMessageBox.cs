/*
 * Holds the email input, activity indicator and connect button of an email-connect message box. It
 * adds no methods.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIConnectEmailMessageBox : UIMessageBox {

	public InputField userEmail;

	public RectTransform activityIndicator;
	public Button connectButton;					   
}
