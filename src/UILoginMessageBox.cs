/*
 * Collects a login and password and starts a login through the database user, showing a spinner
 * and disabling the button while it waits. Validation and login errors replace this box with a
 * standard error box whose close event, registered in Start, reopens the login box. Success
 * callbacks, including both game-load results, end in LoginSuccess, which shows a confirmation and
 * opens multiplayer when the login came from there.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UILoginMessageBox : UIMessageBox {

	public InputField loginField;
	public InputField passwordField;
	public Button loginButton;
	public RectTransform activityIndicator;

    public Image engUnderline;
    public Image rusUnderline;

    UnityEvent onCloseEvent = new UnityEvent();

	void Start(){
		// Error boxes are given this event, so closing them returns the user to the login box.
		onCloseEvent.AddListener (ShowLoginInstanly);
		ShowActivityIndicator (false);
	}
	
	protected override void Show(){

		base.Show ();

        string language = LocalizationController.GetLanguage();

        engUnderline.gameObject.SetActive(language == LANGUAGE.ENGLISH);
        rusUnderline.gameObject.SetActive(language == LANGUAGE.RUSSIAN);

        @global.messageBoxController.ShowMessageBoxIfInternetIsNotReachable(null);
	}
	
	public void OnLogIn(){
		
		@global.panelController.menu.PlayButtonClickSound ();

		// Empty fields stop here, because IsUserDataValid has already shown the error box.
		if (!IsUserDataValid ())
			return;

        // The login starts only when the reachability check returns false.
        if (!@global.messageBoxController.ShowMessageBoxIfInternetIsNotReachable())
        {
            ShowActivityIndicator(true);
            User dbUser = @global.gameController.GetDBUser();
            dbUser.LogIn(loginField.text, passwordField.text, false);
        }

	}

	public void OnSignUp(){
		
		@global.panelController.menu.PlayButtonClickSound ();
        @global.messageBoxController.ShowRegistration();

    }

    public void OnLoginSuccess()
    {
        LoginSuccess();
    }

    public void OnLoginFailed()
    {
        ShowActivityIndicator(false);
        @global.messageBoxController.HideAll();
        @global.messageBoxController.ShowStandart(LocalizationController.GetText("Error"), LocalizationController.GetText("Login.MessageBox.LoginError"), onCloseEvent);
    }

    private bool IsUserDataValid(){
		
		// Trimming makes a whitespace-only field count as empty. The login is checked before the
		// password, so only one error shows at a time.
		string valueToCheck = loginField.text.Trim ();

		if (string.IsNullOrEmpty (valueToCheck)) {
			@global.messageBoxController.HideAll ();
			@global.messageBoxController.ShowStandart (LocalizationController.GetText ("Error"), LocalizationController.GetText ("Login.MessageBox.ErrorEmptyUserName"), onCloseEvent);
			return false;
		}

		valueToCheck = passwordField.text.Trim ();
		
		if (string.IsNullOrEmpty (valueToCheck)) {
			@global.messageBoxController.HideAll ();
			@global.messageBoxController.ShowStandart (LocalizationController.GetText ("Error"), LocalizationController.GetText ("Login.MessageBox.ErrorEmptyPassword"), onCloseEvent);
			return false;	
		}

		return true;
	
	}

	void ShowLoginInstanly ()
	{
		@global.messageBoxController.ShowLoginInstanly();
	}
	
	void ShowActivityIndicator(bool state){
		// The button is non-interactable exactly while the indicator is visible, so it cannot be
		// clicked again during a pending login.
		loginButton.interactable = !state;
		activityIndicator.gameObject.SetActive (state);	
	}

	public void LoadGameFailed(){
		LoginSuccess ();
	}

	public void LoadGameSuccess(){
		LoginSuccess ();
	}

	public void LoginSuccess(){
		
		ShowActivityIndicator (false);
		@global.messageBoxController.HideAll ();
		@global.messageBoxController.ShowStandart (LocalizationController.GetText ("MessageBox.Header"), LocalizationController.GetText ("Login.MessageBox.LoginSuccess"));
        if (@global.messageBoxController.loginOpenedFromMultiplayer)
        {
            @global.panelController.OpenMultiplayer();
        }
    }

}
