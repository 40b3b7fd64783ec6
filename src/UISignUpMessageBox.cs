/*
 * Runs the sign-up dialog: it checks the typed fields, starts a cloud sign-up through the user
 * database object and reacts to the result callbacks. On success it logs in with the same login
 * and password, and the login callbacks show the final message, save the game and may open
 * multiplayer. While a request runs, the activity indicator is shown and the button and privacy
 * toggles are disabled. The privacy toggle shown depends on whether the language is Russian, and
 * the button is enabled only while that toggle is on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UISignUpMessageBox : UIMessageBox {  

    public Toggle ruPrivacyAgree;
    public Toggle engPrivacyAgree;

    public Button ruPrivacy;
    public Button engPrivacy;

    public InputField loginText;
    public InputField passwordField;
    public InputField passwordConfirmField;
    public InputField emailText;
    public Button signUpButton;
    public RectTransform activityIndicator;

    private UnityEvent onCloseEvent = new UnityEvent();

    void Start() {
        // Any error box given onCloseEvent reopens registration when it is closed.
        onCloseEvent.AddListener(ShowRegistrationInstanly);
        ShowActivityIndicator(false);
    }

    protected override void Show() {
        base.Show();

        bool isRuLanguage = LocalizationController.GetLanguage() == LANGUAGE.RUSSIAN;
        ruPrivacyAgree.gameObject.SetActive(isRuLanguage);
        ruPrivacy.gameObject.SetActive(isRuLanguage);
        engPrivacyAgree.gameObject.SetActive(!isRuLanguage);
        engPrivacy.gameObject.SetActive(!isRuLanguage);

        // Here the result is ignored and the box only warns; the check runs again before anything
        // is sent.
        @global.messageBoxController.ShowMessageBoxIfInternetIsNotReachable();
    }

    public void OnCloudSignUp() {
        @global.panelController.menu.PlayButtonClickSound();

        if (!IsUserDataValid()) {
            return;
        }

        // This returns true when it showed the no-connection box, so the request is sent only on
        // false.
        if (!@global.messageBoxController.ShowMessageBoxIfInternetIsNotReachable()) {
            ShowActivityIndicator(true);

            @global.gameController.GetDBUser().CloudSignUp(loginText.text, passwordField.text, emailText.text);
        }
    }

    public void OnBackButton() {
        @global.panelController.menu.PlayButtonClickSound();

        @global.messageBoxController.ShowLoginInstanly();
    }

    private void ShowActivityIndicator(bool state)
    {
        // The button also stays disabled after a request if the privacy toggle is off.
        signUpButton.interactable = !state && IsPrivacyChecked();
        activityIndicator.gameObject.SetActive(state);
        ruPrivacyAgree.interactable = !state;
        engPrivacyAgree.interactable = !state;
    }

    private bool IsUserDataValid() {
        // Login and password are rejected when empty or made only of whitespace.
        string str = loginText.text.Trim();
        if (string.IsNullOrEmpty(str))
        {
            @global.messageBoxController.HideAll();
            @global.messageBoxController.ShowStandart(LocalizationController.GetText("Error"), LocalizationController.GetText("Login.MessageBox.ErrorEmptyUserName"), onCloseEvent);
            return false;
        }

        str = passwordField.text.Trim();
        if (string.IsNullOrEmpty(str))
        {
            @global.messageBoxController.HideAll();
            @global.messageBoxController.ShowStandart(LocalizationController.GetText("Error"), LocalizationController.GetText("Login.MessageBox.ErrorEmptyPassword"), onCloseEvent);
            return false;
        }

        //Confirm password doesn't need TrimStart()
        str = passwordField.text;
        string passwordConfirm = passwordConfirmField.text;
        // The texts are compared untrimmed, so " abc" and "abc" differ even though both pass the
        // checks above.
        if (str != passwordConfirm)
        {
            @global.messageBoxController.HideAll();
            @global.messageBoxController.ShowStandart(LocalizationController.GetText("Error"), LocalizationController.GetText("SignUp.MessageBox.ErrorPasswordNotEq"), onCloseEvent);
            return false;
        }

        // Only INVALID is rejected, so an EMPTY email passes and reaches CloudSignUp.
        if (Utils.IsValidEmail(emailText.text) == EMAIL_VALIDATION_STATE.INVALID) {
            @global.messageBoxController.HideAll();
            @global.messageBoxController.ShowStandart(LocalizationController.GetText("Error"), LocalizationController.GetText("SignUp.MessageBox.ErrorInvalidEmail"), onCloseEvent);
            return false;
        }

        return true;
    }

    private void ShowRegistrationInstanly() {
        @global.messageBoxController.ShowRegistrationInstanly();
    }
    
    public void LogIn(string login, string password) {
        if (!@global.messageBoxController.ShowMessageBoxIfInternetIsNotReachable()) {
            ShowActivityIndicator(true);

            @global.gameController.GetDBUser().LogIn(login, password, true);
        }
    }

    public void OnSignUpFailed(string message) {
        ShowActivityIndicator(false);

        @global.messageBoxController.HideAll();
        @global.messageBoxController.ShowStandart(LocalizationController.GetText("MessageBox.Header"), message, onCloseEvent);
    }

    public void OnSignUpCanceled() {
        ShowActivityIndicator(false);
    }

    public void OnSignUpSuccess() {
        ShowActivityIndicator(false);

        // Uses the untrimmed field texts, the same ones sent to CloudSignUp.
        LogIn(loginText.text, passwordField.text);
    }

    public void OnLoginSuccess() {
        ShowActivityIndicator(false);

        @global.messageBoxController.HideAll();
        // This box gets no onCloseEvent, so closing it does not reopen registration.
        @global.messageBoxController.ShowStandart(LocalizationController.GetText("MessageBox.Header"), LocalizationController.GetText("SignUp.MessageBox.Success"));
        @global.gameController.SaveGame(true);
        // When the message box controller's flag is set, the multiplayer panel opens after the
        // success box.
        if (@global.messageBoxController.loginOpenedFromMultiplayer) {
            @global.panelController.OpenMultiplayer();
        }
    }

    public void OnLoginFailed() {
        ShowActivityIndicator(false);
        
        @global.messageBoxController.HideAll();
        @global.messageBoxController.ShowStandart(LocalizationController.GetText("Error"), LocalizationController.GetText("SignUp.MessageBox.LoginError"), onCloseEvent);
    }

    public void OnPrivacyChecked() {
        // A toggle change during a request does not re-enable the button;
        // ShowActivityIndicator(false) restores it later.
        if (!activityIndicator.gameObject.activeSelf) {
            signUpButton.interactable = IsPrivacyChecked();
        } 
    }

    private bool IsPrivacyChecked() {
        // The language is read again, so the toggle consulted is the one Show made visible for
        // that language.
        bool isRuLanguage = LocalizationController.GetLanguage() == LANGUAGE.RUSSIAN;

        if (isRuLanguage) {
            return ruPrivacyAgree.isOn;
        } else {
            return engPrivacyAgree.isOn;
        }
    }

    public void OpenPrivacyPolicy() {
        @global.messageBoxController.ShowPrivacyPolicy(onCloseEvent);
    }
}
