/*
 * Runs the main menu screen: it finds the network, game and tab controllers in the scene, draws a
 * row of five header buttons that switch tabs, and draws the current tab beneath them. One modal
 * message box is held at a time; while it is shown the controls behind it are disabled, each Show
 * method replaces the box and sets the shown flag, and HideMessageBox clears both. At start a
 * queue of popups is walked one entry at a time: an entry whose box is not needed is skipped at
 * once, and a shown entry stays at the head until its box is closed. Tab resizes are deferred
 * through a timestamp that Update checks.
 */
using UnityEngine;
using System.Collections;
using Parse;
using System.Collections.Generic;

public class MainMenu : UIMenuBase
{
	public GUISkin defaultSkin;
	public GUISkin defaultSkinWithLabels;
	public GUISkin tableSkin;
	public Texture2D payVoice;
	public Texture2D mobileAdvert;
	public Texture2D mobileAdvertEng;
	public GUISkin fightSkin;
	public GUISkin addUserStatusSkin;
	public GUISkin buttonUserIcon;
	public Texture2D avatarBorder;
	public Texture2D emptyAvatar;
	public GUISkin userIconInProfile;
	public GUISkin greenSkin;
	public GUISkin smallGreenSkin;
	public GUISkin smallYellowSkin;
	public GUISkin smallDefaultSkin;
	public GUISkin smallDefaultLeftAlignSkin;
	public GUISkin boxWithBorderSkin;
	public GUISkin selectInScrollSkin;
	public GUISkin selectButton;

	public Texture2D defaultWeaponImage;
	
	public Texture2D toFullsceen;
	public Texture2D toWindow;

	private TabProfile tabProfile;
	private TabFights tabFights;
	private TabMarket tabMarket;
	private TabStatistics tabStatistics;
	private TabAchievements tabAchievements;
	private TabSettings tabSettings;
	private TabClans tabClans;
	private TabSingleplayer tabSingle;

	/// <summary>
	/// The tab whose DrawGUI runs each frame; oldTab tracks the last activated tab so SetCurrentTab
	/// can deactivate it before activating the new one.
	/// </summary>
	private BaseTab currentTab;
	private BaseTab oldTab;

	private NetworkController networkController;
	private GameController gameController;

	/// <summary>
	/// True while messageBox should be drawn and updated; OnGUI also uses it to disable every
	/// control behind the box.
	/// </summary>
	private bool showMessageBox;
	private MessageBox messageBox;
	private ArrayList newsList = new ArrayList();

	/// <summary>
	/// Time after which Update resizes the tabs; zero means no resize is pending.
	/// </summary>
	private float needResizeTabsTime;

	/// <summary>
	/// Popup ids waiting to be shown; the head stays in place while its box is open and is removed
	/// by FinishPopupQueue.
	/// </summary>
	private Queue popupQueue = new Queue();

	private Hashtable loadImageForItems = new Hashtable();
	private Item itemWithLoadingImage;
	
	void Start()
	{
		loadImageForItems.Clear();
		Cursor.visible = true;
		Cursor.lockState = CursorLockMode.Confined;
		
		networkController = FindObjectOfType(typeof(NetworkController)) as NetworkController;
		if (networkController == null)
		{
			Utils.LogOut("error: func: MainMenu:Start(); NetworkController is not found!");
		}
		
		// load global main controller
		gameController = FindObjectOfType(typeof(GameController)) as GameController;
		if (gameController == null)
		{
			Utils.LogOut("error: func: MainMenu:Start(); GameController is not found!");
		}
		
		tabProfile = FindObjectOfType(typeof(TabProfile)) as TabProfile;
		if (tabProfile == null) 
		{
			Utils.LogOut("error: func: MainMenu:Start(); TabProfile is not found!");
		}
		
		tabFights = FindObjectOfType(typeof(TabFights)) as TabFights;
		if (tabFights == null)
		{
			Utils.LogOut("error: func: MainMenu:Start(); TabFights is not found!");
		}
		
		tabMarket = FindObjectOfType(typeof(TabMarket)) as TabMarket;
		if (tabMarket == null)
		{
			Utils.LogOut("error: func: MainMenu:Start(); TabFights is not found!");
		}
		
		tabStatistics = FindObjectOfType(typeof(TabStatistics)) as TabStatistics;
		tabAchievements = FindObjectOfType(typeof(TabAchievements)) as TabAchievements;
		tabSettings = FindObjectOfType(typeof(TabSettings)) as TabSettings;
		tabSingle = FindObjectOfType(typeof(TabSingleplayer)) as TabSingleplayer;
		
		// The welcome setting is "1" once the welcome box has been shown, so a returning user
		// opens on the profile tab and a new user on the market tab.
		string showWelcomeText = gameController.GetDBUser().GetSettingsValue(POPUP.WELCOME);
		if (showWelcomeText == "1")
		{
			currentTab = tabProfile;
		}
		else
		{
			currentTab = tabMarket;
		}
		
		// oldTab must be non-null before SetCurrentTab runs, because it calls OnBecomeInactive on
		// it; here the same tab is deactivated and then activated.
		oldTab = currentTab;		
		SetCurrentTab(currentTab);
		
		// Runs after the first tab is active, so any popup opens over an already working tab.
		ShowPopupAtStart();
	}

	/// <summary>
	/// Each call pushes the resize one second past now, so a burst of calls gives a single resize;
	/// for example calls at 10.0 and 10.4 seconds set the time to 11.4, and the first Update after
	/// 11.4 resizes once.
	/// </summary>
	public void SetNeedResizeTabs()
	{
		needResizeTabsTime = Time.time + 1;
	}

	private void ResizeTabs()
	{
		tabProfile.Resize();
		tabMarket.Resize();
		tabStatistics.Resize();
		tabAchievements.Resize();
		tabFights.Resize();
	}

	/// <summary>
	/// Deactivates the previous tab before activating the new one; selecting the tab that is
	/// already current deactivates and reactivates it, which ReloadTab relies on.
	/// </summary>
	void SetCurrentTab(BaseTab tab)
	{
		oldTab.OnBecomeInactive();
		this.currentTab = tab;
		this.currentTab.OnBecomeActive();
		this.oldTab = this.currentTab;
	}

	public override void ReloadTab()
	{
		SetCurrentTab(currentTab);
	}

	public GameController GetGameController()
	{
		return this.gameController;
	}

	void OnGUI()
	{
		// Nothing is drawn while a level load or sync is in progress.
		if (gameController.GetLevelSyncState() != LoadLevelState.None)
		{
			return;
		}

		GUI.skin = defaultSkin;
		// Disables the header buttons and the tab while a box is open, so clicks reach only the
		// box.
		GUI.enabled = !showMessageBox;
		
		GUI.depth = 0;
		gameController.GetAchievementController().DrawGUI();

		GUI.depth = 1;

		int tabCount = 5;
		// Screen.width and tabCount are both integers, so the width is rounded down before
		// becoming a float; on a 1024-pixel screen each button is 204 wide and 4 pixels are left
		// at the right.
		float buttonW = Screen.width / tabCount;
		float buttonH = Utils.MENU_HEADER_BUTTON_HEIGHT;
		float buttonX = 0;
		float buttonY = 0;		
		
		// only head buttons
		if (GUI.Button(new Rect(buttonX, buttonY, buttonW, buttonH), LocalizationController.GetText("MainMenu.Profile")))
		{
			SetCurrentTab(tabProfile);
		}
		buttonX += buttonW;
		
		if (GUI.Button(new Rect(buttonX, buttonY, buttonW, buttonH), LocalizationController.GetText("MainMenu.Market")))
		{
			SetCurrentTab(tabMarket);
		}
		buttonX += buttonW;

		GUI.skin = fightSkin;
		if (GUI.Button(new Rect(buttonX, buttonY, buttonW, buttonH), LocalizationController.GetText("Singleplayer.Header")))
		{
			SetCurrentTab(tabSingle);
		}
		buttonX += buttonW;
		
		GUI.skin = fightSkin;
		if (GUI.Button(new Rect(buttonX, buttonY, buttonW, buttonH), LocalizationController.GetText(gameController.isMobile ? "Multiplayer.Header" : "MainMenu.Fights")))
		{
			SetCurrentTab(tabFights);
		}
		buttonX += buttonW;

		GUI.skin = defaultSkin;
		if (GUI.Button(new Rect(buttonX, buttonY, buttonW, buttonH), LocalizationController.GetText("MainMenu.Settings")))
		{
			SetCurrentTab(tabSettings);
		}

		// draw current tabs
		if (currentTab)
		{
			currentTab.DrawGUI();
		}

		// Re-enables GUI before drawing the box, otherwise its own buttons would be disabled by
		// the flag set above.
		GUI.enabled = true;
		if (showMessageBox && messageBox != null)
		{
			messageBox.DrawGUI();
		}
	}

	/// <summary>
	/// A blocked user gets the blocked box instead and the popup queue is never filled.
	/// </summary>
	public void ShowPopupAtStart()
	{
		if (!ShowBlockedMessageBox())
		{
			popupQueue.Enqueue(POPUP.WELCOME);
			popupQueue.Enqueue(POPUP.DEFAULT_WEAPON);
			popupQueue.Enqueue(POPUP.LEVEL_UP);
			PopupQueueUpdate();
		}
	}

	/// <summary>
	/// Shows the head popup; a Show method returning false means nothing was needed, so the entry
	/// is dropped and the next one is tried at once, recursing through FinishPopupQueue until a box
	/// opens or the queue is empty.
	/// </summary>
	void PopupQueueUpdate()
	{
		if (popupQueue.Count > 0)
		{
			string id = (string)popupQueue.Peek();
			if (id == POPUP.WELCOME)
			{
				if (!ShowWelcomeMessageBox()) FinishPopupQueue();
			}
			else if (id == POPUP.DEFAULT_WEAPON)
			{
				if (!ShowDefaultWeaponMessageBox()) FinishPopupQueue();
			}
			else if (id == POPUP.SOCIAL_INVITE)
			{
				if (!ShowSocialInviteMessageBox()) FinishPopupQueue();
			}
			else if (id == POPUP.NEWS)
			{
				if (!ShowNews()) FinishPopupQueue();
			}
			else if (id == POPUP.LEVEL_UP)
			{
				if (!ShowLevelUp()) FinishPopupQueue();
			}
			else
			{
				// An unknown id is dropped without moving on, so entries after it wait until the
				// next call.
				Debug.LogError("Unknown popup id: " + id);
				popupQueue.Dequeue();
			}
		}
	}

	/// <summary>
	/// Removes the current head, if any, and moves on to the next popup.
	/// </summary>
	void FinishPopupQueue()
	{
		if (popupQueue.Count > 0)
		{
			popupQueue.Dequeue();
		}
		PopupQueueUpdate();
	}

	/// <summary>
	/// Ignored while a box is open, so a tab cannot re-enable the controls behind it.
	/// </summary>
	public void SetGUIEnabled(bool state)
	{
		if (showMessageBox)
		{
			return;
		}
		GUI.enabled = state;
	}
	
	void Update()
	{
		// Fires once after the time set by SetNeedResizeTabs has passed, then resets to zero so it
		// does not repeat.
		if (needResizeTabsTime != 0 && needResizeTabsTime < Time.time)
		{
			needResizeTabsTime = 0;
			ResizeTabs();
		}

		if (showMessageBox && messageBox != null)
		{
			messageBox.Update();
		}
		
		// Releasing Escape quits the application from the menu.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			Application.Quit();
		}
		
		LoadItemImages();
	}
	
	public override void UpdateFightsList()
	{
		tabFights.UpdateFightsList();
	}
	
	public void ShowMessageBox(string headerText, string messageText, int w, int h)
	{
		ShowMessageBox(headerText, messageText, w, h, string.Empty);
	}
	
	/// <summary>
	/// The id ties the box to the popup queue: HideMessageBox advances the queue only when the
	/// closed box has a non-empty id.
	/// </summary>
	public void ShowMessageBox(string headerText, string messageText, int w, int h, string id)
	{
		messageBox = new MessageBox();
		messageBox.Init();
		messageBox.id = id;
		messageBox.Show(headerText, messageText, w, h, string.Empty);
		showMessageBox = true;
	}
	
	public void ShowOutOfMoneyMessageBox(string headerText, string messageText, int w, int h)
	{
		gameController.SendScreenMetric("Popup.OutOfMoney");

		messageBox = new OutOfMoneyMessageBox();
		messageBox.Init();
		messageBox.Show(headerText, messageText, w, h, string.Empty);
		showMessageBox = true;
	}
	
	public void ShowOutOfLevelMessageBox(string headerText, string messageText, int w, int h)
	{
		gameController.SendScreenMetric("Popup.OutOfLevel");

		messageBox = new OutOfLevelMessageBox();
		messageBox.Init();
		messageBox.Show(headerText, messageText, w, h, string.Empty);
		showMessageBox = true;
	}
	
	public void ShowOutOfFreeCellMessageBox(string headerText, string messageText, int w, int h, bool buyActiveCell)
	{
		gameController.SendScreenMetric("Popup.OutOfFreeCell");

		messageBox = new OutOfFreeCellMessageBox();
		messageBox.Init();
		((OutOfFreeCellMessageBox)messageBox).buyActiveCell = buyActiveCell;
		messageBox.Show(headerText, messageText, w, h, string.Empty);
		showMessageBox = true;
	}
	
	public void ShowCreateFightMessageBox()
	{
		gameController.SendScreenMetric("Popup.CreateFight");

		messageBox = new CreateFightMessageBox();
		messageBox.Init();
		messageBox.Show(LocalizationController.GetText("CreateFight.Header"), string.Empty, 600, 590, string.Empty);
		showMessageBox = true;
	}
	
	/// <summary>
	/// The focus target and id are read before the box is dropped, because both come from it; focus
	/// is then moved to the named control, and a box with an id lets the popup queue show its next
	/// entry.
	/// </summary>
	public override void HideMessageBox()
	{
		if (messageBox == null)
		{
			return;
		}
		
		string nextControlName = messageBox.GetNextControlName();
		string id = messageBox.id;
		messageBox = null;
		showMessageBox = false;

		if (nextControlName != string.Empty)
		{
			GUI.FocusControl(nextControlName);
		}
		
		if (id != string.Empty)
		{
			FinishPopupQueue();
		}
	}

	public bool IsShowMessageBox()
	{
		return showMessageBox;
	}
	
	/// <summary>
	/// Returns true when a blocked box was opened, which stops ShowPopupAtStart from queueing any
	/// other popup.
	/// </summary>
	private bool ShowBlockedMessageBox()
	{
		if (this.gameController.GetDBUser().IsBlocked())
		{
			this.ShowBlockedMessageBox(LocalizationController.GetText("Blocked.MessageBox.Header"), LocalizationController.GetText("Blocked.MessageBox.Message"), 370, 200);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Marks the welcome setting as "1" and saves it before showing, so the box appears once per
	/// user; returns false when it has already been seen.
	/// </summary>
	private bool ShowWelcomeMessageBox()
	{
		User user = gameController.GetDBUser();
	
		string showWelcomeText = user.GetSettingsValue(POPUP.WELCOME);
		if (showWelcomeText != "1")
		{
			user.SetSettingsValueForKey(POPUP.WELCOME, "1");
			user.UpdateSettings();
		}
		else
		{
			return false;
		}
		
		string welcomeMessage = LocalizationController.GetText("MessageBox.Welcome.Header");
		// Layout: the first text, a blank line, texts two to five on their own lines, a blank
		// line, then the last text; the fifth text has a mobile variant.
		string welcomeMessageText = string.Format("{0}\n\n{1}\n{2}\n{3}\n{4}\n\n{5}",
			LocalizationController.GetText("MessageBox.Welcome.text1"),
			LocalizationController.GetText("MessageBox.Welcome.text2"),
			LocalizationController.GetText("MessageBox.Welcome.text3"),
			LocalizationController.GetText("MessageBox.Welcome.text4"),
			LocalizationController.GetText(gameController.isMobile ? "MessageBox.Welcome.text5Mobile" : "MessageBox.Welcome.text5"),
			LocalizationController.GetText("MessageBox.Welcome.text6"));
		
		ShowMessageBox(welcomeMessage, welcomeMessageText, 360, 340, POPUP.WELCOME);

		return true;
	}

	private bool ShowSocialInviteMessageBox()
	{
		User user = gameController.GetDBUser();
	
		string addFriends = user.GetSettingsValue(METRIC.SOCIAL_POPUP_ADD_FRIENDS);
		string joinGroup = user.GetSettingsValue(METRIC.SOCIAL_POPUP_JOIN_GROUP);
		string socialPopupDate = user.GetSettingsValue(METRIC.SOCIAL_POPUP_DATE);
		
		// Skipped when the user has any value stored for adding friends or joining the group, or
		// has run the game five times or fewer.
		if (addFriends != string.Empty || joinGroup != string.Empty)
		{
			return false;
		}
		
		if (user.GetSettingsValueAsInt(METRIC.STATS_RUN_COUNTER) <= 5)
		{
			return false;
		}

		System.DateTime now = System.DateTime.Now;

		// A stored date is the earliest time the invite may appear again; before it nothing is
		// shown.
		if (socialPopupDate != string.Empty)
		{
			System.DateTime date = System.DateTime.Parse(socialPopupDate);
			if (now < date)
			{
				return false;
			}
		}

		// Stores now plus three days before showing, so a box shown on day 10 at noon cannot
		// appear again before day 13 at noon.
		now = now.AddDays(3);
		socialPopupDate = now.ToString();
		user.SetSettingsValueForKey(METRIC.SOCIAL_POPUP_DATE, socialPopupDate);
		user.UpdateSettings();

		string message = LocalizationController.GetText("MessageBox.Social.Header");
		string messageText = LocalizationController.GetText("MessageBox.Social.Text");
		ShowSocialMessageBox(message, messageText, 425, 275);

		return true;
	}
	
	/// <summary>
	/// Shown when the user does not own the default weapon item; the box is larger on mobile.
	/// </summary>
	private bool ShowDefaultWeaponMessageBox()
	{
		Item weapon = gameController.GetUserItemById((int)ITEM_ID.FALSHION);
		if (weapon == null)
		{
			string message = LocalizationController.GetText("MessageBox.DefaultWeapon.Header");
			string messageText = LocalizationController.GetText("MessageBox.DefaultWeapon.Text");
			ShowDefaultWeaponMessageBox(message, messageText, gameController.isMobile ? 530 : 450, gameController.isMobile ? 430 : 350);
			return true;
		}

		return false;
	}

	public void ShowBlockedMessageBox(string headerText, string messageText, int w, int h)
	{
		gameController.SendScreenMetric("Popup.Blocked");

		messageBox = new BlockedMessageBox();
		messageBox.Init();
		messageBox.Show(headerText, messageText, w, h, string.Empty);
		showMessageBox = true;
	}
	
	public void ShowSocialMessageBox(string headerText, string messageText, int w, int h)
	{
		gameController.SendScreenMetric("Popup.SocialInvite");

		messageBox = new SocialMessageBox();
		messageBox.Init();
		messageBox.id = POPUP.SOCIAL_INVITE;
		messageBox.Show(headerText, messageText, w, h, string.Empty);
		showMessageBox = true;
	}
	
	public void ShowDefaultWeaponMessageBox(string headerText, string messageText, int w, int h)
	{
		gameController.SendScreenMetric("Popup.DefaultWeapon");

		messageBox = new DefaultWeaponMessageBox();
		messageBox.Init();
		messageBox.Show(headerText, messageText, w, h, string.Empty);
		showMessageBox = true;
	}
	
	public void ShowTraningMessageBox(string headerText, string messageText, int w, int h)
	{
		gameController.SendScreenMetric("Popup.Traning");

		messageBox = new TraningMessageBox();
		messageBox.Init();
		messageBox.Show(headerText, messageText, w, h, string.Empty);
		showMessageBox = true;
	}
	
	public void SetMessageBoxResult(DBError result, string errorPrefix)
	{
		if (messageBox != null)
		{
			messageBox.SetMessageBoxResult(result, errorPrefix);
		}
	}

	public override void SetMessageBoxResult(DBError result, string errorPrefix, int newHeight)
	{
		if (messageBox != null)
		{
			messageBox.SetMessageBoxResult(result, errorPrefix, newHeight);
		}
	}
		
	/// <summary>
	/// Uses the item-taking Show overload, which needs the DBBuyMessageBox type, hence the cast.
	/// </summary>
	public void ShowDBBuyMessageBox(string headerText, string messageText, int w, int h, string okText, Item item)
	{
		messageBox = new DBBuyMessageBox();
		messageBox.Init();
		((DBBuyMessageBox)messageBox).Show(headerText, messageText, w, h, okText, item);
		showMessageBox = true;
	}

	/// <summary>
	/// Compares the number of the last entry in newsList with the user's saved news number; with an
	/// empty list that number is 0.
	/// </summary>
	private bool ShowNews()
	{
		bool retVal = false;
		User user = gameController.GetDBUser();
		
		int lastNewsNumber = 0;
		
		if (newsList.Count > 0)
		{
			lastNewsNumber = ((News)newsList[newsList.Count - 1]).number;
		}
		
		int userSawNews = user.GetSettingsValueAsInt(SETTINGS.NEWS);
		
		// A user with no saved value (0) sees nothing and is only brought up to date below.
		if (userSawNews != 0 && userSawNews < lastNewsNumber)
		{
			string newsText = string.Empty;
			
			// List index i is treated as news number i + 1; for example a saved value of 2 and
			// four entries numbered 1 to 4 builds text for indices 2 and 3, using keys News3.* and
			// News4.*.
			for (int news = userSawNews; news < newsList.Count; news++)
			{
				int newsNumber = news + 1;
				
				string newsHeader = string.Format ("News{0}.Header", newsNumber);
				newsText = string.Format("{0}{1}    {2}\n", newsText, LocalizationController.GetText(newsHeader), ((News)newsList[news]).name);

				string newsLine = string.Format ("News{0}.0", newsNumber);
				newsText = string.Format("{0}{1}\n", newsText, LocalizationController.GetText(newsLine));
				
				newsLine = LocalizationController.GetText(string.Format ("News{0}.1", newsNumber));
				// The .1 and .2 lines are optional and are appended only when a localized text
				// exists for them.
				if (newsLine != Utils.UNKNOWN_LOCALIZATION_TEXT)
				{
					newsText = string.Format("{0}{1}\n", newsText, newsLine);
				}
				
				newsLine = LocalizationController.GetText(string.Format ("News{0}.2", newsNumber));
				if (newsLine != Utils.UNKNOWN_LOCALIZATION_TEXT)
				{
					newsText = string.Format("{0}{1}\n", newsText, newsLine);
				}
				
				newsText = string.Format("{0}\n", newsText);				
			}
			
			retVal = true;
			ShowNewsMessageBox(LocalizationController.GetText("News.MessageBox.Header"), newsText, 400, 260);
		}
		
		// Saves the latest number whenever it differs, so the same news is not shown twice and a
		// new user starts from the current news.
		if (userSawNews != lastNewsNumber)
		{
			user.SetSettingsValueForKey(SETTINGS.NEWS, string.Format("{0}", lastNewsNumber));
			user.UpdateSettings();
		}
		
		return retVal;
	}
	
	/// <summary>
	/// Shown when the level is above 1 and above the last level saved; the level is stored before
	/// the box opens, so each level-up appears once, for example last seen 3 and current 5 stores
	/// 5.
	/// </summary>
	public override bool ShowLevelUp()
	{
		User user =  gameController.GetDBUser();
		
		int lastSawLevel = user.GetSettingsValueAsInt(METRIC.STATS_PLAYER_LEVEL);
		int currentLevel = (int)gameController.GetUserLevel();
		
		if (currentLevel > 1 && currentLevel > lastSawLevel)
		{
			user.SetSettingsValueForKey(METRIC.STATS_PLAYER_LEVEL, string.Format("{0}", currentLevel));
			user.UpdateSettings();
			
			ArrayList openedItems = gameController.GetItemsByLevel(currentLevel);

			gameController.SendScreenMetric("Popup.LevelUp");

			string levelUpText = LocalizationController.GetText("MessageBox.LevelUp.Text");
			
			// With newly opened items the taller level-up box is used, 330 high for one item and
			// 430 for more; otherwise a plain box; both carry the level-up id so closing them
			// advances the popup queue.
			if (openedItems.Count > 0)
			{
				ShowLevelUpMessageBox(LocalizationController.GetText("MessageBox.LevelUp.Header"), levelUpText, 530, openedItems.Count == 1 ? 330 : 430);
			}
			else
			{
				ShowMessageBox(LocalizationController.GetText("MessageBox.LevelUp.Header"), levelUpText, 340, 240, POPUP.LEVEL_UP);
			}

			return true;
		}
		return false;
	}

	private void ShowNewsMessageBox(string headerText, string messageText, int w, int h)
	{
		messageBox = new NewsMessageBox();
		messageBox.Init();
		messageBox.id = POPUP.NEWS;
		messageBox.Show(headerText, messageText, w, h, string.Empty);
		showMessageBox = true;
	}
	
// Multiplayer
	public void ShowPasswordHelpMessageBox(string headerText, string messageText, int w, int h)
	{
		messageBox = new CreateFightWithPasswordHelpMessageBox();
		messageBox.Init();
		messageBox.Show(headerText, messageText, w, h, string.Empty);
		showMessageBox = true;
	}

	public void ShowCreateClanMessageBox(string headerText, string messageText, int w, int h)
	{
		gameController.SendScreenMetric("Popup.CreateClan");

		messageBox = new CreateClanMessageBox();
		messageBox.Init();
		messageBox.Show(headerText, messageText, w, h, string.Empty);
		showMessageBox = true;
	}

	public void ShowPayCredidsMessageBox(string headerText, string messageText, int w, int h)
	{
		gameController.SendScreenMetric("Popup.PayCredits");

		messageBox = new PayCreditsMessageBox();
		messageBox.Init();
		messageBox.Show(headerText, messageText, w, h, string.Empty);
		showMessageBox = true;
	}

	/// <summary>
	/// The box opens only when the buy item exists; otherwise no box is opened.
	/// </summary>
	public void ShowBuyUserIconMessageBox(string headerText, string messageText, int w, int h)
	{
		Item buyIcon = gameController.GetBuyUserIconItem();
		
		gameController.SendScreenMetric("Popup.BuyUserIcon");

		if (buyIcon != null)
		{
			messageBox = new BuyUserIconMessageBox();
			messageBox.Init();
			((DBBuyMessageBox)messageBox).Show(headerText, messageText, w, h, LocalizationController.GetText("MessageBox.BuyUserIcon.Ok"), buyIcon);
			showMessageBox = true;
		}
	}

	/// <summary>
	/// The item is checked but not passed to the box; without it no box is opened.
	/// </summary>
	public void ShowBuyUserIconVipMessageBox(string headerText, string messageText, int w, int h)
	{
		Item buyIcon = gameController.GetBuyUserIconItem();
		
		gameController.SendScreenMetric("Popup.BuyUserIconVip");

		if (buyIcon != null)
		{
			messageBox = new BuyUserIconVipMessageBox();
			messageBox.Init();
			messageBox.Show(headerText, messageText, w, h, string.Empty);
			showMessageBox = true;
		}
	}

	public void ShowBuyVipMessageBox(string headerText, string messageText, int w, int h)
	{
		gameController.SendScreenMetric("Popup.BuyVip");

		Item buyVip = gameController.GetVipItem();
		if (buyVip != null)
		{
			messageBox = new BuyVipMessageBox();
			messageBox.Init();
			((DBBuyMessageBox)messageBox).Show(headerText, messageText, w, h, LocalizationController.GetText("MessageBox.BuyVip.Ok"), buyVip);
			showMessageBox = true;
		}
	}

	public void ShowBuyNickNameMessageBox(string headerText, string messageText, int w, int h)
	{
		// These buy boxes open only when their item lookup returns an item; a null item leaves the
		// current box state unchanged.
		Item buyNick = gameController.GetBuyNickNameItem();
		if (buyNick != null)
		{
			gameController.SendScreenMetric("Popup.BuyNick");

			messageBox = new BuyNickNameMessageBox();
			messageBox.Init();
			((DBBuyMessageBox)messageBox).Show(headerText, messageText, w, h, LocalizationController.GetText("MessageBox.BuyNickName.Ok"), buyNick);
			showMessageBox = true;
		}
	}

	public void ShowBuyCellMessageBox(string headerText, string messageText, int w, int h)
	{
		Item buyCell = gameController.GetBuyCellItem();
		if (buyCell != null)
		{
			gameController.SendScreenMetric("Popup.BuyCell");

			messageBox = new DBBuyMessageBox();
			messageBox.Init();
			((DBBuyMessageBox)messageBox).Show(headerText, messageText, w, h, LocalizationController.GetText("MessageBox.BuyCell.Ok"), buyCell);
			showMessageBox = true;
		}
	}

	public void ShowBuyActiveCellMessageBox(string headerText, string messageText, int w, int h)
	{
		Item buyActiveCell = gameController.GetBuyActiveCellItem();
		if (buyActiveCell != null)
		{
			gameController.SendScreenMetric("Popup.BuyActiveCell");

			messageBox = new DBBuyMessageBox();
			messageBox.Init();
			((DBBuyMessageBox)messageBox).Show(headerText, messageText, w, h, LocalizationController.GetText("MessageBox.BuyCell.Ok"), buyActiveCell);
			showMessageBox = true;
		}
	}
	
	public void ShowBuyCharacterMessageBox(string headerText, string messageText, int w, int h, Item item)
	{
		if (item != null)
		{
			gameController.SendScreenMetric("Popup.BuyCharacter");

			messageBox = new DBBuyMessageBox();
			messageBox.Init();
			((DBBuyMessageBox)messageBox).Show(headerText, messageText, w, h, LocalizationController.GetText("MessageBox.BuyCharacter.Ok"), item);
			showMessageBox = true;
		}
	}
	
	public void ShowInputRoomPasswordMessageBox(string headerText, string messageText, int w, int h, RoomInfo room, string password)
	{
		messageBox = new InputRoomPasswordMessageBox();
		messageBox.Init();
		((InputRoomPasswordMessageBox)messageBox).room = room;
		((InputRoomPasswordMessageBox)messageBox).password = password;
		messageBox.Show(headerText, messageText, w, h, string.Empty);
		showMessageBox = true;
	}

	public void ShowLevelUpMessageBox(string headerText, string messageText, int w, int h)
	{
		gameController.SendScreenMetric("Popup.PayCredits");

		messageBox = new LevelUpMessageBox();
		messageBox.Init();
		messageBox.id = POPUP.LEVEL_UP;
		messageBox.Show(headerText, messageText, w, h, string.Empty);
		showMessageBox = true;
	}

	public bool ShowSelectLanguageMessageBox(string headerText, string messageText, int w, int h)
	{
		gameController.SendScreenMetric("Popup.SelectLanguage");

		messageBox = new SelectLanguageMessageBox();
		// The id is set before Init; the method returns true whenever it is called.
		messageBox.id = POPUP.SELECT_LANGUAGE;
		messageBox.Init();
		messageBox.Show(headerText, messageText, w, h, string.Empty);
		showMessageBox = true;
		return true;
	}
	
	public void ShowConsoleMessageBox()
	{
		messageBox = new ConsoleMessageBox();
		messageBox.Init();
		// Show centers the box, so subtracting 20 leaves a 10-pixel margin; on a 1280 by 720
		// screen the console is 1260 by 700 at (10, 10).
		messageBox.Show("Console", string.Empty, Screen.width - 20, Screen.height - 20, string.Empty);
		showMessageBox = true;
	}

	/// <summary>
	/// Orders news entries by ascending number; after sorting with it the last entry has the
	/// highest number, which ShowNews reads as the latest.
	/// </summary>
	public class NewsComparer : IComparer
	{
	    int IComparer.Compare( object obj1, object obj2)
	    {
			int newsNumber1 = ((News)obj1).number;
			int newsNumber2 = ((News)obj2).number;
		
			return newsNumber1 < newsNumber2 ? -1 : (newsNumber1 > newsNumber2 ? 1 : 0);
	    }
	}

	/// <summary>
	/// Deactivates the tab that is currently shown when the menu is left.
	/// </summary>
	public override void Exit()
	{
		currentTab.OnBecomeInactive();
	}
	
	public Texture2D GetLockTexture()
	{
		return tabFights.lockTexture;
	}
	
	public Texture2D GetAbilityTexture()
	{
		return tabFights.abilityTexture;
	}

	public Texture2D GetFavoriteTexture()
	{
		return tabFights.favoriteTexture;
	}
	
	public override GUISkin GetDefaultSkin()
	{
		return defaultSkin;
	}

	public void AddItemForLoadingImage(Item item)
	{
	}

	private void LoadItemImages()
	{
	}
}
