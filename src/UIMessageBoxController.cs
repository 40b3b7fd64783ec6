/*
 * Keeps one field per popup box and lets at most one box be open at a time, because the shared
 * screenLock overlay also serves as the "a box is open" flag. Most public Show methods send a
 * screen metric, fetch the localized header and body text, and pass them to the private Show
 * overloads. Those overloads open nothing while the lock is active, and in that case they return
 * null. Callers that must interrupt whatever is open call HideAll first, as the ...Instanly
 * methods and several other entries do. Hiding a box sends it an OnClose message, deactivates it
 * and releases the lock.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class UIMessageBoxController : MonoBehaviour {

    /// <summary>
    /// Whether this overlay is active is the only record of whether a box is open. It is never
    /// null-checked: Awake already reaches it through HideAll and Hide, so it must be assigned in
    /// the scene.
    /// </summary>
    public RectTransform screenLock;
    public RectTransform battleInventory;
	public RectTransform traning;
    public RectTransform battleExitToMenu;
    /// <summary>
    /// Fields typed as UIMessageBox subclasses go through the UIMessageBox overloads of Show and
    /// HideMessageBox. The RectTransform fields are resolved with GetComponent&lt;UIMessageBox&gt;
    /// each time they are shown.
    /// </summary>
    public UIChatMessageBox chat;
    public RectTransform buyVip;
	public RectTransform buySuccess;
    public UIOutOfMoneyMessageBox outOfMoney;
    public RectTransform changeLanguage;
    public RectTransform outOfLevel;
	public RectTransform outOfLevelWithVip;
    public RectTransform console;
    public RectTransform buyActiveCell;
    public RectTransform chest;
    public RectTransform inventoryItem;
    public RectTransform activeInventoryFull;
	public RectTransform selectCharacter;
	public RectTransform createBattle;
    public RectTransform outOfWeapon;
	public RectTransform standart;
    public RectTransform battleInvalidVersion;
    public RectTransform battleInvalidVersionWithUpdate;
	public RectTransform forceTraning;
    public RectTransform levelUp;
    public UILoginMessageBox login;
    public UISignUpMessageBox registration;
    public RectTransform resetPassword;
    public UIUserAccountMessageBox userAccount;
    public RectTransform buyConfirmation;
    public RectTransform blocked;
    public RectTransform confirmLogOut;
    public RectTransform confirmAppExit;
    public RectTransform forceAppUpdate;
    public RectTransform rateUs;
    public RectTransform socialInvite;
    public RectTransform privacyPolicy;
    public RectTransform about;
	public RectTransform arena;
	
	/// <summary>
	/// NonSerialized stops Unity from saving this public flag or showing it in the Inspector, so
	/// each run starts with the initializer value false.
	/// </summary>
	[NonSerialized]
	public bool loginOpenedFromMultiplayer = false;

    /// <summary>
    /// Registers this instance in global.messageBoxController first, so calls made through that
    /// global reach this object. It then hides every box so the scene starts with no popup and no
    /// lock.
    /// </summary>
    void Awake()
    {
        global.messageBoxController = this;
        HideAll();
    }

    /// <summary>
    /// Calls Hide, then HideMessageBox on every box, and each of those calls sends OnClose and
    /// releases the lock again. Unassigned fields are skipped by the null checks. A newly added box
    /// field has to be listed here as well, or it can stay visible after a forced switch.
    /// </summary>
    public void HideAll()
    {
        Hide();
        HideMessageBox(battleInventory);
		HideMessageBox(traning);
        HideMessageBox(battleExitToMenu);
        HideMessageBox(chat);
        HideMessageBox(buyVip);
		HideMessageBox(buySuccess);
        HideMessageBox(outOfMoney);
        HideMessageBox(changeLanguage);
        HideMessageBox(outOfLevel);
		HideMessageBox(outOfLevelWithVip);
        HideMessageBox(console);
        HideMessageBox(buyActiveCell);
        HideMessageBox(chest);
        HideMessageBox(inventoryItem);
        HideMessageBox(activeInventoryFull);
        HideMessageBox(selectCharacter);
        HideMessageBox(createBattle);
        HideMessageBox(outOfWeapon);
		HideMessageBox(standart);
        HideMessageBox(battleInvalidVersion);
        HideMessageBox(battleInvalidVersionWithUpdate);
		HideMessageBox(forceTraning);
        HideMessageBox(levelUp);
        HideMessageBox(login);
        HideMessageBox(registration);
        HideMessageBox(resetPassword);
        HideMessageBox(userAccount);
        HideMessageBox(buyConfirmation);
        HideMessageBox(blocked);
        HideMessageBox(confirmLogOut);
        HideMessageBox(confirmAppExit);
        HideMessageBox(forceAppUpdate);
        HideMessageBox(rateUs);
        HideMessageBox(socialInvite);
        HideMessageBox(privacyPolicy);
        HideMessageBox(about);
		HideMessageBox(arena);
    }

    private UIMessageBox Show(RectTransform messageBox, string header, string text)
    {
        return Show(messageBox, header, text, null);
    }

    /// <summary>
    /// Returns null while any box is open, including this same one, so callers that cast the result
    /// must check for null. Otherwise it activates the lock and the box. It overwrites onClosed on
    /// every call, so passing null clears a callback left from an earlier opening. Finally it hands
    /// header and text to the box's own Show.
    /// </summary>
    private UIMessageBox Show(RectTransform messageBox, string header, string text, UnityEngine.Events.UnityEvent onCloseEvent)
    {
        if (IsMessageBoxShowed()) 
        {
            return null;
        }
        screenLock.gameObject.SetActive(true);
        messageBox.gameObject.SetActive(true);
        // The RectTransform must carry a UIMessageBox component or a subclass of it.
        UIMessageBox uimessageBox = messageBox.GetComponent<UIMessageBox>();
        uimessageBox.onClosed = onCloseEvent;
        uimessageBox.Show(header, text);
        return uimessageBox;
    }

    private UIMessageBox Show(UIMessageBox messageBox, string header, string text)
    {
        return Show(messageBox, header, text, null);
    }

    /// <summary>
    /// Same steps as the RectTransform overload, except that the component is already known and
    /// needs no lookup.
    /// </summary>
    private UIMessageBox Show(UIMessageBox messageBox, string header, string text, UnityEngine.Events.UnityEvent onCloseEvent)
    {
        if (IsMessageBoxShowed())
        {
            return null;
        }
        screenLock.gameObject.SetActive(true);
        messageBox.gameObject.SetActive(true);
        messageBox.onClosed = onCloseEvent;
        messageBox.Show(header, text);
        return messageBox;
    }

    /// <summary>
    /// Only releases the lock; box objects stay active unless HideMessageBox or HideAll deactivates
    /// them.
    /// </summary>
    public void Hide()
    {
        screenLock.gameObject.SetActive(false);
    }

    public void HideMessageBox(UIMessageBox messageBox)
    {
        if (messageBox == null)
        {
            return;
        }
        // DontRequireReceiver lets a box without an OnClose method be hidden without an error. The
        // message is sent while the box is still active, before it is deactivated.
        messageBox.SendMessage("OnClose", SendMessageOptions.DontRequireReceiver);
        messageBox.gameObject.SetActive(false);
        Hide();
    }

    public void HideMessageBox(RectTransform rect)
    {
        if (rect == null)
        {
            return;
        }
        UIMessageBox messageBox = rect.GetComponent<UIMessageBox>();
        // Unlike Show, this tolerates a rect without a UIMessageBox component: the object is still
        // deactivated and the lock released.
        if (messageBox != null)
        {
            messageBox.SendMessage("OnClose", SendMessageOptions.DontRequireReceiver);
        }
        rect.gameObject.SetActive(false);
        Hide();
    }

    public void HideInventoryMessageBox()
    {
        HideMessageBox(battleInventory);
    }

    /// <summary>
    /// True while the lock overlay is active, which Show sets together with the box. It does not
    /// tell which box is open.
    /// </summary>
    public bool IsMessageBoxShowed()
    {
        return screenLock.gameObject.activeSelf;
    }

    public void ShowBattleInventory()
    {
        // The metric is sent even when Show refuses because another box is already open.
        global.gameController.SendScreenMetric("Popup.BattleInventory");
        Show(battleInventory, string.Empty, string.Empty);
    }
	
    public void ShowTraning(string header, string text)
    {
        global.gameController.SendScreenMetric("Popup.Traning");
        Show(traning, header, text);
    }

    public void ShowBattleExitToMenu()
    {
        // The ads banner is switched on before Show, so it appears even when the exit box is
        // refused.
        global.gameController.ShowAdsBanner(true);
        Show(battleExitToMenu, LocalizationController.GetText("BattleMenu.MessageBox.Header"), string.Empty);
    }

    /// <summary>
    /// Unlike IsMessageBoxShowed, this checks this specific box and tolerates an unassigned field.
    /// </summary>
    public bool IsBattleMenuMessageBoxShowed()
    {
        return battleExitToMenu != null && battleExitToMenu.gameObject.activeSelf;
    }

    public void ShowChat()
    {
        Show(chat, LocalizationController.GetText("Chat.MessageBox.Header"), string.Empty);
    }

    public bool IsChatMessageBoxShowed()
    {
        return chat != null && chat.gameObject.activeSelf;
    }

    public void ShowBuyVip()
    {
        global.gameController.SendScreenMetric("Popup.BuyVip");
        Show(buyVip, LocalizationController.GetText("MainMenu.GetVip"),
            LocalizationController.GetText("MessageBox.BuyVip.Text"));
    }
    
	public void ShowBuySuccess(string header, string text)
	{
	    Show(buySuccess, header, text);
	}

    /// <summary>
    /// With instanly true, every box is closed first, so this box replaces whatever is open. With
    /// false, it opens only when nothing else is shown; otherwise the call has no visible effect.
    /// </summary>
    public void ShowOutOfMoney(bool instanly, string message)
    {
        if (instanly)
        {
            HideAll();
        }
        Show(outOfMoney, LocalizationController.GetText("MessageBox.AddMoney.Header"), message);
    }

	/// <summary>
	/// Non-forcing entry that uses the default add-money text, so nothing appears while another box
	/// is open.
	/// </summary>
	public void AddMoney()
	{
		ShowOutOfMoney(false, LocalizationController.GetText("MessageBox.AddMoney.Text"));
	}

    public void ShowChangeLanguage()
    {
        global.gameController.SendScreenMetric("Popup.ChangeLanguage");
        Show(changeLanguage, LocalizationController.GetText("MessageBox.SelectLanguage.Header"), string.Empty);
    }

	public void ShowOutOfLevelWithVip()
	{
        global.gameController.SendScreenMetric("Popup.OutOfLevel");
        Show(outOfLevelWithVip, LocalizationController.GetText("MessageBox.Header"),
			LocalizationController.GetText("DB.Item.LevelError"));
	}
	
    public void ShowOutOfLevel()
    {
        global.gameController.SendScreenMetric("Popup.OutOfLevel");
        Show(outOfLevel, LocalizationController.GetText("MessageBox.Header"),
			LocalizationController.GetText("DB.Item.LevelError2"));
    }

    public void ShowConsole()
    {
        Show(console, "Console", string.Empty);
    }

    public void ShowBuyActiveCell()
    {
        global.gameController.SendScreenMetric("Popup.BuyActiveCell");
        Show(buyActiveCell, LocalizationController.GetText("MessageBox.BuyCell.Header"), string.Empty);
    }

    /// <summary>
    /// The chest field must hold a UIChestMessageBox, since the result is cast to it. The slot is
    /// assigned only after the box's Show has run, and only when the box actually opened.
    /// </summary>
    public void ShowChest(int slot)
    {
       UIMessageBox uimessageBox = Show(chest, LocalizationController.GetText("Chest"),
            LocalizationController.GetText("Chest.Message"));
       if (uimessageBox != null)
       {
            UIChestMessageBox mb = (UIChestMessageBox)uimessageBox;
            mb.slot = slot;
       }
    }

    /// <summary>
    /// inventoryItem must carry a UIInventoryItemMessageBox. The image, description and item are
    /// filled in after the box's Show and are skipped when Show returned null. item and its prefab
    /// are dereferenced, so neither may be null.
    /// </summary>
    public void ShowInventoryItem(Item item)
    {
        global.gameController.SendScreenMetric("Popup.InventoryItem");
        UIMessageBox uimessageBox = Show(inventoryItem, LocalizationController.GetText("Item.Description"), string.Empty);
        if (uimessageBox != null)
        {
            UIInventoryItemMessageBox mb = (UIInventoryItemMessageBox)uimessageBox;
            mb.image.sprite = item.prefab.GetImage();
            mb.description.text = item.GetItemText();
            mb.item = item;
        }
    }

    /// <summary>
    /// Reuses the buyActiveCell box, with the active-inventory-full message as its body.
    /// </summary>
    public void ShowActiveInventoryFull()
    {
        global.gameController.SendScreenMetric("Popup.ActiveInventoryFull");
        Show(buyActiveCell, LocalizationController.GetText("MessageBox.BuyCell.Header"),
            LocalizationController.GetText("Profile.PersonalData.InventoryActiveFull"));
    }

    public void ShowSelectCharacter()
    {
        global.gameController.SendScreenMetric("Popup.SelectCharacter");
        Show(selectCharacter, LocalizationController.GetText("Profile.PersonalData.SelectCharacter"), string.Empty);
    }

    public void ShowCreateBattle()
    {
        global.gameController.SendScreenMetric("Popup.CreateBattle");
        Show(createBattle, LocalizationController.GetText("CreateBattle.Header"), string.Empty);
    }

    public void ShowOutOfWeapon()
    {
        Show(outOfWeapon, LocalizationController.GetText("Fights.EmptyWeapon.MessageBox.Header"),
            LocalizationController.GetText("Fights.EmptyWeapon.MessageBox.Text2"));
    }
	
	public void ShowStandart(string header, string text)
	{
		ShowStandart(header, text, null);
	}
	
	/// <summary>
	/// General notice box used for errors and notices. onCloseEvent is stored on it and replaces
	/// any earlier callback.
	/// </summary>
	public void ShowStandart(string header, string text, UnityEngine.Events.UnityEvent onCloseEvent)
	{
		Show(standart, header, text, onCloseEvent);
	}

    /// <summary>
    /// oldVersion selects the variant with an update option. Both show the localized message, a
    /// space, then global.gameController.version.
    /// </summary>
    public void ShowBattleInvalidVersion(bool oldVersion)
    {
        if (oldVersion)
        {
            Show(battleInvalidVersionWithUpdate, LocalizationController.GetText("MessageBox.Header"), String.Format("{0} {1}", LocalizationController.GetText("JoinFight.InvalidVersion"),
                global.gameController.version));
        }
        else
        {
            Show(battleInvalidVersion, LocalizationController.GetText("MessageBox.Header"), String.Format("{0} {1}", LocalizationController.GetText("JoinFight.InvalidVersion"),
                global.gameController.version));
        }
    }
	
    public void ShowForceTraning()
    {
        global.gameController.SendScreenMetric("Popup.ForceTraning");
        Show(forceTraning, LocalizationController.GetText("MessageBox.Traning.Header"),
			LocalizationController.GetText("MessageBox.Traning.Text"));
    }

    /// <summary>
    /// The body puts the level-up text and the items text on two lines. onCloseEvent is stored on
    /// the box as its close callback.
    /// </summary>
    public void ShowLevelUp(UnityEngine.Events.UnityEvent onCloseEvent)
    {
        Show(levelUp, LocalizationController.GetText("MessageBox.LevelUp.Header"),
            string.Format("{0}\n{1}", LocalizationController.GetText("MessageBox.LevelUp.Text"), LocalizationController.GetText("MessageBox.LevelUp.Items")), onCloseEvent);
    }

    public void ShowLogin()
    {
        global.gameController.SendScreenMetric("Popup.Login");
        Show(login, LocalizationController.GetText("Login.MessageBox.Header"), string.Empty);
    }

	/// <summary>
	/// HideAll runs first, so login opens even while another box is shown. The call goes through
	/// global.messageBoxController, which Awake set to this instance.
	/// </summary>
	public void ShowLoginInstanly()
	{
		global.messageBoxController.HideAll();
		ShowLogin();
	}

    /// <summary>
    /// Like the reset-password, user-account, blocked and privacy-policy entries, this closes every
    /// other box itself, so the HideAll in ShowRegistrationInstanly only repeats it.
    /// </summary>
    public void ShowRegistration()
    {
        HideAll();
        global.gameController.SendScreenMetric("Popup.Registration");
        Show(registration, string.Empty, string.Empty);
    }

    public void ShowRegistrationInstanly()
    {
        global.messageBoxController.HideAll();
        ShowRegistration();
    }

    public void ShowResetPassword()
    {
        HideAll();
        global.gameController.SendScreenMetric("Popup.ResetPassword");
        Show(resetPassword, string.Empty, string.Empty);
    }

    public void ShowResetPasswordInstanly()
    {
        global.messageBoxController.HideAll();
        ShowResetPassword();
    }

    public void ShowUserAccount()
    {
        HideAll();
        global.gameController.SendScreenMetric("Popup.UserAccount");
        Show(userAccount, LocalizationController.GetText("MainMenu.Profile"), string.Empty);
    }

    public void ShowUserAccountInstanly()
    {
        global.messageBoxController.HideAll();
        ShowUserAccount();
    }

    /// <summary>
    /// buyConfirmation must carry a UIBuyConfirmationMessageBox; buyItem is set only when the box
    /// opened.
    /// </summary>
    public void ShowBuyConfirmation(string text, Item buyItem)
    {
        global.gameController.SendScreenMetric("Popup.BuyConfirmation");
        UIMessageBox uimessageBox = Show(buyConfirmation,
            LocalizationController.GetText("MessageBox.Header"), text);
        if (uimessageBox != null)
        {
            UIBuyConfirmationMessageBox mb = (UIBuyConfirmationMessageBox)uimessageBox;
            mb.buyItem = buyItem;
        }
    }
	
	/// <summary>
	/// Returns true when the connection is not verified, after replacing any open box with a
	/// standard no-internet notice. Callers abort their action on true.
	/// </summary>
	public bool ShowMessageBoxIfInternetIsNotReachable()
	{
		return ShowMessageBoxIfInternetIsNotReachable(null);
	}
	
	public bool ShowMessageBoxIfInternetIsNotReachable(UnityEngine.Events.UnityEvent onCloseEvent)
	{
		// Any status other than NetVerified counts as unreachable.
		if (InternetReachabilityVerifier.Instance.status != InternetReachabilityVerifier.Status.NetVerified)
		{
			global.messageBoxController.HideAll();
			global.messageBoxController.ShowStandart(LocalizationController.GetText("MessageBox.Header"),
				LocalizationController.GetText("NoInternet"), onCloseEvent);
			return true;
		}
		return false;
	}

    public void ShowBlocked(UnityEngine.Events.UnityEvent onCloseEvent)
    {
        HideAll();
        global.gameController.SendScreenMetric("Popup.Blocked");
        Show(blocked, LocalizationController.GetText("Blocked.MessageBox.Header"),
            LocalizationController.GetText("Blocked.MessageBox.Message"), onCloseEvent);
    }

    /// <summary>
    /// Shown with the Error header and the sync-failed text as its body.
    /// </summary>
    public void ShowConfirmLogOut()
    {
        global.gameController.SendScreenMetric("Popup.ConfrimLogOut");
        Show(confirmLogOut, LocalizationController.GetText("Error"),
            LocalizationController.GetText("UserAccount.MessageBox.SyncFailed"));
    }

    public void ShowConfirmExit()
    {
        global.gameController.SendScreenMetric("Popup.ConfrimAppExit");
        Show(confirmAppExit, LocalizationController.GetText("ConfirmExit.MessageBox.Header"),
            LocalizationController.GetText("ConfirmExit.MessageBox.Message"));
    }

    public void ShowForceAppUpdate()
    {
        Show(forceAppUpdate, LocalizationController.GetText("MessageBox.Header"),
            LocalizationController.GetText("ForceAppUpdate.MessageBox.MessageBox"));
    }

    public void ShowRateUs(UnityEngine.Events.UnityEvent onCloseEvent)
    {
        Show(rateUs, LocalizationController.GetText("RateUs.MessageBox.Header"),
            LocalizationController.GetText("RateUs.MessageBox.Message"), onCloseEvent);
    }

    public void ShowSocialInvite(UnityEngine.Events.UnityEvent onCloseEvent)
    {
        Show(socialInvite, LocalizationController.GetText("MessageBox.SocialMobile.Header"),
            LocalizationController.GetText("MessageBox.SocialMobile.Text"), onCloseEvent);
    }
    
    public void ShowPrivacyPolicy(UnityEngine.Events.UnityEvent onCloseEvent)
    {
        HideAll();
        Show(privacyPolicy, LocalizationController.GetText("PrivacyPolicy"), string.Empty, onCloseEvent);
    }

    public void ShowAbout()
    {
        Show(about, LocalizationController.GetText("About"), string.Empty);
    }

	public void ShowArena()
	{
		Show(arena, LocalizationController.GetText("CreateFight.SelectArena"), string.Empty);
	}
}
