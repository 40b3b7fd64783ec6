/*
 * Shows the signed-in Parse user's name and email and handles logout and email changes. Both flows
 * go through a game save. A flag records which flow started the save, and the save callbacks pass
 * the result through ApplySaveGameResult, which either finishes the logout or reports the email
 * update. A new email is first checked with a Parse query for other users that have it; the query
 * runs as a background task and its result is handed back to the main thread. Result messages get
 * onCloseEvent, which reopens this box when they are closed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using CodeStage.AntiCheat.ObscuredTypes;
using Facebook.Unity;
using Parse;

public class UIUserAccountMessageBox : UIMessageBox {

    public Text userNameText;
    public InputField userEmail;
    public RectTransform activityIndicator;
    public Button logoutButton;
    public RectTransform updateActivityIndicator;
    public Button updateButton;

    /// <summary>
    /// These flags say which flow the next save callback belongs to, and logout is checked first.
    /// </summary>
    private bool sendUserBeforeLogoutData;
    private bool sendUserEmailUpdateData;

    private UnityEvent onCloseEvent = new UnityEvent();

    void Start() {
        onCloseEvent.AddListener(ShowUserAccountInstanly);
        ShowActivityIndicator(false);
        ShowUpdateActivityIndicator(false);
    }

    protected override void Show() {
        base.Show();

        if (ParseUser.CurrentUser != null) {
            userNameText.text = ParseUser.CurrentUser.Username;
            // A null email is shown as an empty field.
            userEmail.text = ParseUser.CurrentUser.Email != null ? ParseUser.CurrentUser.Email : string.Empty;
        }
    }

    private void ShowUserAccountInstanly() {
        @global.messageBoxController.ShowUserAccountInstanly();
    }

    private void ShowActivityIndicator(bool state)
    {
        logoutButton.interactable = !state;
        updateButton.interactable = !state;
        activityIndicator.gameObject.SetActive(state);
    }

    private void ShowUpdateActivityIndicator(bool state)
    {
        logoutButton.interactable = !state;
        updateButton.interactable = !state;
        updateActivityIndicator.gameObject.SetActive(state);
    }

    public void OnLogout() {
        @global.panelController.menu.PlayButtonClickSound();

        // If the save does not start, the user is asked to confirm logging out without it.
        if (@global.gameController.SaveGame(true))
        {
            ShowActivityIndicator(true);
            sendUserBeforeLogoutData = true;
        }
        else
        {
            @global.messageBoxController.HideAll();
            @global.messageBoxController.ShowConfirmLogOut();
        }
    }

    public void OnUpdateEmail() {
        @global.panelController.menu.PlayButtonClickSound();

        EMAIL_VALIDATION_STATE state = Utils.IsValidEmail(userEmail.text);

        if (state == EMAIL_VALIDATION_STATE.INVALID) {
            @global.messageBoxController.HideAll();
            @global.messageBoxController.ShowStandart(LocalizationController.GetText("Error"), LocalizationController.GetText("SignUp.MessageBox.ErrorInvalidEmail"), onCloseEvent);
            return;
        }

        // An empty address skips the search for other users and is saved directly.
        if (state == EMAIL_VALIDATION_STATE.EMPTY) {
            UpdateUserEmail();
        } else {
            SearchUserWithEmail(userEmail.text);
        }
    }

    public void SaveGameFailed() {
        ApplySaveGameResult(false);
    }

    public void SaveGameCanceled() {
        ApplySaveGameResult(false);
    }

    public void SaveGameSuccess() {
        ApplySaveGameResult(true);
    }

    private void ApplySaveGameResult(bool success)
    {
        if (sendUserBeforeLogoutData)
        {
            sendUserBeforeLogoutData = false;
            // A failed or canceled save before logout falls back to the confirmation box.
            if (success) {
                @global.gameController.GetDBUser().LogOut();
            } else {
                ShowActivityIndicator(false);
                @global.messageBoxController.HideAll();
                @global.messageBoxController.ShowConfirmLogOut();
            }
        }
        else if(sendUserEmailUpdateData)
        {
            if (success) {
                @global.messageBoxController.HideAll();
                @global.messageBoxController.ShowStandart(LocalizationController.GetText("MessageBox.Header"), LocalizationController.GetText("UserAccount.MessageBox.UpdateSuccess"), onCloseEvent);
            } else {
                @global.messageBoxController.HideAll();
                @global.messageBoxController.ShowStandart(LocalizationController.GetText("MessageBox.Header"), LocalizationController.GetText("UserAccount.MessageBox.UpdateFailed"), onCloseEvent);
            }
            // Cleared after the message, so a later save callback with no flow pending does
            // nothing.
            sendUserEmailUpdateData = false;
            ShowUpdateActivityIndicator(false);
        }
    }

    private void SearchUserWithEmail(string email) {
        if (@global.messageBoxController.ShowMessageBoxIfInternetIsNotReachable()) {
            return;
        }

        ShowUpdateActivityIndicator(true);

        try {
            // ContinueWith runs off the main thread, so the result is queued to DoOnMainThread and
            // handled there in a coroutine, where Unity objects may be used.
            ParseUser.Query.WhereEqualTo("email", email).FindAsync().ContinueWith(t => {
                DoOnMainThread.ExecuteOnMainThread.Enqueue(() => {
                    StartCoroutine(TrySearchUserWithEmail(t));
                });
            });
        } catch (System.InvalidOperationException exception) {
            Debug.Log("Parse[SearchUserWithEmail] Exception: " + exception.Message);
            ShowUpdateFailed();
        }
    }

    private IEnumerator TrySearchUserWithEmail(Task<IEnumerable<ParseUser>> t) {
        if (t.IsFaulted) {
            Debug.Log("Parse[SearchUserWithEmail] Faulted: " + t.Exception.GetBaseException().Message);
            ShowUpdateFailed();
        } else if (!t.IsCanceled) {
            ObscuredBool sameUserFound = false;

            // Any result with another object id means a different account uses the address; the
            // user's own record does not count.
            foreach (var result in t.Result) {
                if (result.ObjectId != ParseUser.CurrentUser.ObjectId) {
                    sameUserFound = true;
                    break;
                }
            }

            if (sameUserFound) {
                ShowUpdateFailed();
                // The coroutine yields nothing else, so it finishes in its first step.
                yield break;
            }

            UpdateUserEmail();
        }
    }

    private void UpdateUserEmail() {
        if (@global.messageBoxController.ShowMessageBoxIfInternetIsNotReachable()) {
            return;
        }

        // The address is set only on the way to the save, so one the search rejects is never kept.
        if (ParseUser.CurrentUser != null) {
            ParseUser.CurrentUser.Email = userEmail.text;
        }

        // When the save starts, its success or failure message arrives later through
        // ApplySaveGameResult.
        if (@global.gameController.SaveGame(true)) {
            sendUserEmailUpdateData = true;
            ShowUpdateActivityIndicator(true);
        } else {
            ShowUpdateFailed();
        }
    }

    private void ShowUpdateFailed() {
        ShowUpdateActivityIndicator(false);

        @global.messageBoxController.HideAll();
        @global.messageBoxController.ShowStandart(LocalizationController.GetText("MessageBox.Header"), LocalizationController.GetText("UserAccount.MessageBox.UpdateFailed"), onCloseEvent);
    }

    public void OnConfirmLogOut() {
        @global.panelController.menu.PlayButtonClickSound();
        // Reopens this box, which the confirmation box had replaced, before turning on its
        // indicator.
        ShowUserAccountInstanly();

        ShowActivityIndicator(true);

        // The result arrives through OnLogOutSuccess, OnLogOutFailed or OnLogOutCanceled.
        @global.gameController.GetDBUser().LogOut();
    }

    public void OnLogOutSuccess() {
        LogoutFinished();
    }

    public void OnLogOutFailed() {
        LogoutFinished();
    }

    public void OnLogOutCanceled() {
        ShowActivityIndicator(false);
    }

    /// <summary>
    /// Success and failure end the same way: the indicator goes off and all boxes are hidden.
    /// </summary>
    private void LogoutFinished() {
        ShowActivityIndicator(false);
        @global.messageBoxController.HideAll();
    }
}
