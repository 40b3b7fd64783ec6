/*
 * Main menu tab whose buttons play a click sound and then open other panels through the global
 * panel controller. On activation it sends a screen metric and updates two things: the character
 * image from the user's skin and a "not signed in" icon based on the Parse login state. Opening
 * the account or multiplayer while signed out shows the login box instead. A flag records which of
 * the two opened it, and the login and logout callbacks refresh the icon and character.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Parse;
using CodeStage.AntiCheat.ObscuredTypes;

public class UITabMainMenu : UIBaseTab
{
    public Image noAuthIcon;

    public override void OnBecomeActive()
    {
        @global.gameController.SendScreenMetric("Tab.MainMenu");

        SetCharacterImage((int)@global.gameController.GetDBUser().GetSkinValue());
        UpdateUserAccountIcon();
    }

    void UpdateUserAccountIcon()
    {
        // The icon is shown when no Parse user exists or the current user is not authenticated.
        noAuthIcon.gameObject.SetActive(ParseUser.CurrentUser == null || !ParseUser.CurrentUser.IsAuthenticated);
    }

    public void OnUserAccountPressed()
    {
        @global.panelController.menu.PlayButtonClickSound();

        if (ParseUser.CurrentUser != null && ParseUser.CurrentUser.IsAuthenticated)
        {
            @global.messageBoxController.ShowUserAccount();
        }
        else
        {
            // Marks that the login box was opened from here and not from the multiplayer button;
            // OnOpenMultiplayer sets the same flag to true.
            @global.messageBoxController.loginOpenedFromMultiplayer = false;
            @global.messageBoxController.ShowLogin();
        }
    }

    void UpdateCharacter()
    {
        SetCharacterImage((int)@global.gameController.GetDBUser().GetSkinValue());
    }

    public void OnLoginSuccess()
    {
        UpdateUserAccountIcon();
        UpdateCharacter();
    }

    public void OnLogOutSuccess()
    {
        UpdateUserAccountIcon();
        UpdateCharacter();
    }

    public void OnOpenSingleplayer()
    {
        @global.panelController.menu.PlayPanelClickSound();
		@global.panelController.OpenSingleplayer();
    }
	
	public void OnOpenMultiplayer()
	{
        @global.panelController.menu.PlayPanelClickSound();

        if (ParseUser.CurrentUser == null || !ParseUser.CurrentUser.IsAuthenticated)
        {
            // Signed-out users get the login box in place of the multiplayer panel, with the flag
            // recording where it came from.
            @global.messageBoxController.loginOpenedFromMultiplayer = true;
            @global.messageBoxController.ShowLogin();
        }
        else
        {
            @global.panelController.OpenMultiplayer();
        }
	}

    public void OpenRating()
    {
        @global.panelController.menu.PlayPanelClickSound();

        // A cached rating opens the panel directly without any network check. Otherwise the
        // reachability check runs, and only a false result from it opens the panel.
        if (@global.gameController.GetDBUser().IsRatingCached() || !@global.messageBoxController.ShowMessageBoxIfInternetIsNotReachable())
        {
            @global.panelController.OpenRating();
            return;
        }
    }
	
	public void OnOpenSettings()
	{
        @global.panelController.menu.PlayPanelClickSound();
		@global.panelController.OpenSettings();
	}
	
	public void OnOpenMarket()
    {
        @global.panelController.menu.PlayPanelClickSound();
		@global.panelController.OpenMarket();
	}
	
	public void OnOpenCharacter()
    {
        @global.panelController.menu.PlayPanelClickSound();
		@global.panelController.OpenProfile();
	}

    /// <summary>
    /// On the main menu, Escape asks to confirm quitting instead of using the base tab's return to
    /// the main menu, and it does nothing while a message box is showing.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape) &&
            !@global.messageBoxController.IsMessageBoxShowed())
        {
            @global.messageBoxController.ShowConfirmExit();
        }
    }

    public void OnExitApp()
    {
        @global.panelController.menu.PlayButtonClickSound();
        Application.Quit();
    }
}
