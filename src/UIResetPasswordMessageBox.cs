/*
 * Password-reset popup that validates the entered email, checks connectivity, asks Parse to send a
 * reset mail and reports the outcome in a standard box. Two close events decide where the player
 * lands: failures reopen this box, while success and a missing connection on opening lead to
 * login. The async result is passed back to the main thread before any UI is touched.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine.UI;
 
public class UIResetPasswordMessageBox : UIMessageBox
{
    public Text emailText;
    public Button resetButton;
	public RectTransform activityIndicator;

    UnityEngine.Events.UnityEvent onCloseEvent = new UnityEngine.Events.UnityEvent();
    UnityEngine.Events.UnityEvent onCloseEventLogin = new UnityEngine.Events.UnityEvent();
	
	void Start()
	{
		onCloseEvent.AddListener(ShowResetPasswordInstanly);
        onCloseEventLogin.AddListener(ShowLoginInstanly);
		ShowActivityIndicator(false);
	}

    protected override void Show()
    {
        base.Show();
        // On each opening, a missing connection replaces this box with a notice whose close event
        // leads to login.
        global.messageBoxController.ShowMessageBoxIfInternetIsNotReachable(onCloseEventLogin);
    }

	public void OnBackButton()
	{
		global.panelController.menu.PlayButtonClickSound();
        global.messageBoxController.ShowLoginInstanly();
	}
	
    private void ShowLoginInstanly()
    {
        global.messageBoxController.ShowLoginInstanly();
    }

    private void ShowResetPasswordInstanly()
    {
        global.messageBoxController.ShowResetPasswordInstanly();
    }
	
	private void ShowActivityIndicator(bool state)
	{
		resetButton.interactable = !state;
		activityIndicator.gameObject.SetActive(state);
	}
	
	public void OnReset()
	{
        if (!IsUserDataValid())
        {
            return;
        }
		
		if (!global.messageBoxController.ShowMessageBoxIfInternetIsNotReachable())
		{
			ShowActivityIndicator(true);
            try
            {
                // ContinueWith may run off Unity's main thread, so the continuation only queues
                // work for DoOnMainThread. The coroutine that changes the UI is started from that
                // queue.
                Parse.ParseUser.RequestPasswordResetAsync(emailText.text).ContinueWith(t =>
                {
                    DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
                    {
                        StartCoroutine(TryResetPassword(t));
                    });
                });
            }
            catch (System.InvalidOperationException e)
            {
                Debug.Log("Parse[ResetPassword] Exception: " + e.Message);
                ShowActivityIndicator(false);
                global.messageBoxController.HideAll();
                global.messageBoxController.ShowStandart(LocalizationController.GetText("MessageBox.Header"),
                    LocalizationController.GetText("Login.MessageBox.LoginErrorUnknown") + " " + e.Message, onCloseEvent);
            }
		}
	}

    /// <summary>
    /// Every validation state other than VALID shows the invalid-email error, whose close event
    /// reopens this box.
    /// </summary>
    bool IsUserDataValid()
    {
        switch (Utils.IsValidEmail(emailText.text))
        {
            case EMAIL_VALIDATION_STATE.VALID:
                break;
            default:
                global.messageBoxController.HideAll();
                global.messageBoxController.ShowStandart(LocalizationController.GetText("Error"), LocalizationController.GetText("SignUp.MessageBox.ErrorInvalidEmail"), onCloseEvent);
                return false;
        }
        return true;
    }

    /// <summary>
    /// All work runs before the single yield, so it finishes during the StartCoroutine call. A
    /// fault logs each inner exception, and only success sends the close event to login.
    /// </summary>
    IEnumerator TryResetPassword(Task t)
    {
        ShowActivityIndicator(false);
        if (t.IsFaulted)
        {
            for (int i = 0; i < t.Exception.InnerExceptions.Count; ++i)
            {
                Debug.Log("Parse[ResetPassword] Error(" + i + ")  message " + t.Exception.InnerExceptions[i].ToString());
            }
            global.messageBoxController.HideAll();
            global.messageBoxController.ShowStandart(LocalizationController.GetText("Error"),
                LocalizationController.GetText("ResetPassword.MessageBox.Error"), onCloseEvent);
        }
        else
        {
            if (t.IsCanceled)
            {
                Debug.Log("Parse[ResetPassword] isCancelled.");
                global.messageBoxController.HideAll();
                global.messageBoxController.ShowStandart(LocalizationController.GetText("Error"),
                    LocalizationController.GetText("Login.MessageBox.LoginCanceled"), onCloseEvent);
            }
            else
            {
                global.messageBoxController.HideAll();
                global.messageBoxController.ShowStandart(LocalizationController.GetText("MessageBox.Header"),
                    LocalizationController.GetText("ResetPassword.MessageBox.Success"), onCloseEventLogin);
            }
        }
        yield return null;
    }

}
