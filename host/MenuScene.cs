// The "MainMenu" scene: the canvas with the uGUI menu, its panels, the dialogs of the
// UIMessageBoxController and the row prefabs, built in code.
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using static Host.Wiring;

namespace Host
{
	public static class MenuScene
	{
		public const string Name = "MainMenu";

		public static void Build()
		{
			Obj("EventSystem").AddComponent<EventSystem>();
			GameObject canvasObject = UI("Canvas", null).gameObject;
			Canvas canvas = canvasObject.AddComponent<Canvas>();
			Transform root = canvasObject.transform;

			// Dialogs first: the select-character dialog holds the ScrollSnap every panel uses.
			UIMessageBoxController boxes = UI("MessageBoxes", root).gameObject.AddComponent<UIMessageBoxController>();
			ScrollSnap snap = Dialogs(boxes, canvas);

			Add<Text>("Fps", root).gameObject.AddComponent<FpsLabel>();
			UIMainMenu menu = UI("Menu", root).gameObject.AddComponent<UIMainMenu>();
			Splashscreen splash = Add<Splashscreen>("Splash", menu.transform);
			// Both language texts start with the same "Welcome" key.
			splash.textRus = Label(splash.transform, "Welcome").transform;
			splash.textEng = Label(splash.transform, "Welcome").transform;
			menu.splashScreen = splash;
			Fill(menu);

			UIPanelController panels = UI("Panels", root).gameObject.AddComponent<UIPanelController>();
			panels.menu = menu;
			// mainMenu has no set-up step; Panel skips a null setUp.
			panels.mainMenu = Panel<UITabMainMenu>("mainMenu", root, snap, null, "MainMenu.Profile", "MainMenu.Market", "Singleplayer.Header", "Fights.Header", "Top.Players", "MainMenu.Settings").transform as RectTransform;
			panels.profile = Panel<UITabProfile>("profile", root, snap, SetUpProfile, "Profile.PersonalData.Header", "Profile.PersonalData.ChangeNickName", "Profile.PersonalData.SelectCharacter", "Chest").transform as RectTransform;
			// The market tab is kept as a component because the scroll view and the button grid
			// below go under it.
			UITabMarket market = Panel<UITabMarket>("market", root, snap, SetUpMarket, "MainMenu.Market");
			panels.market = (RectTransform)market.transform;
			panels.multiplayer = Panel<UITabMultiplayer>("multiplayer", root, snap, SetUpMultiplayer, "Fights.Header").transform as RectTransform;
			panels.singleplayer = Panel<UITabSingleplayer>("singleplayer", root, snap, SetUpSingleplayer, "Singleplayer.Header").transform as RectTransform;
			panels.settings = Panel<UITabSettings>("settings", root, snap, SetUpSettings, "Settings.Header", "Settings.ChangeLanguage").transform as RectTransform;
			panels.rating = Panel<UITop>("rating", root, snap, SetUpTop, "Top.Players").transform as RectTransform;
			panels.marketScrollView = UI("marketScrollView", market.transform);
			panels.marketScrollView.sizeDelta = new Vector2(1000, 600);
			panels.marketButtonGrid = UI("marketButtonGrid", market.transform).gameObject;
			panels.marketButtonGrid.AddComponent<GridLayoutGroup>();
		}

		/// <summary>
		/// Labels are added before the tab component, and snap is set before setUp runs. Fill comes
		/// last, after whatever setUp assigns.
		/// </summary>
		static T Panel<T>(string name, Transform root, ScrollSnap snap, System.Action<T> setUp, params string[] labels) where T : UIBaseTab
		{
			RectTransform rt = UI(name, root);
			foreach (string key in labels) Label(rt, key);
			T tab = rt.gameObject.AddComponent<T>();
			tab.snap = snap;
			if (setUp != null) setUp(tab);
			Fill(tab);
			return tab;
		}

		static void SetUpProfile(UITabProfile profile)
		{
			// vipImage and nickName are only read after this Fill, and nothing earlier in the
			// method assigns them.
			Fill(profile, "cells", 9, "cellsExpired", 9);
			Label(profile.vipImage.transform, "MainMenu.Vip");
			// Handlers are named by string, so renaming a handler method on the tab is not caught
			// at compile time.
			profile.nickName.onEndEdit.AddPersistentListener(profile, "OnNickChanged");
		}

		static void SetUpMarket(UITabMarket market)
		{
			market.rowPrefab = Row<UIMarketRow>("MarketRow");
			market.vipButtonText = ButtonText(market.transform, "vipButton");
			Fill(market, "buttons", 6);
		}

		static void SetUpMultiplayer(UITabMultiplayer mp)
		{
			mp.rowPrefab = Row<UIBattleRow>("BattleRow");
			// The tab arrays must be filled before tab2Elements[0] is read below.
			Fill(mp, "tabButtons", 2, "tab1Elements", 2, "tab2Elements", 2);
			Options(mp.gameModeDropdown, "GameMode.0", "GameMode.1", "GameMode.2");
			// Option i reads i + 2, so index 6 is "8", the same top value as an arena's
			// maxPlayers.
			Options(mp.maxPlayersDropdown, "2", "3", "4", "5", "6", "7", "8");
			// Here the option index equals the number of bots shown, 0 to 5.
			Options(mp.maxBotsDropdown, "0", "1", "2", "3", "4", "5");
			Caption(mp.gameModeDropdown, mp.gameModeDropdownText, mp.tab2Elements[0]);
			Caption(mp.maxPlayersDropdown, mp.maxPlayersDropdownText, mp.tab2Elements[0]);
			Caption(mp.maxBotsDropdown, mp.maxBotsDropdownText, mp.tab2Elements[0]);
			// The battle list belongs to the first tab, the new battle's choices to the second.
			mp.scrollview.SetParent(mp.tab1Elements[0], false);
			// The content follows the scroll view, which now sits on the first tab.
			mp.content.SetParent(mp.scrollview, false);
			mp.gameModeDropdown.onValueChanged.AddPersistentListener(mp, "OnGameModeChanged");
			mp.maxPlayersDropdown.onValueChanged.AddPersistentListener(mp, "OnMaxPlayersChanged");
			mp.maxBotsDropdown.onValueChanged.AddPersistentListener(mp, "OnMaxBotsChanged");
			mp.levelToggle.onValueChanged.AddPersistentListener(mp, "OnLevelLimitChanged");
			InputField nameInput = Add<InputField>("battleNameInput", mp.transform);
			// One Text serves both as the input field's text component and as battleName.
			mp.battleName = nameInput.textComponent = Add<Text>("Text", nameInput.transform);
			nameInput.onEndEdit.AddPersistentListener(mp, "OnBattleNameChanged");
		}

		static void SetUpSingleplayer(UITabSingleplayer sp)
		{
			sp.questRowPrefab = Row<UIQuestRow>("QuestRow");
			Fill(sp, "tabButtons", 2, "tab1Elements", 2, "tab2Elements", 2);
			Options(sp.gameModeDropdown, "GameMode.0", "GameMode.1", "GameMode.2");
			// Unlike the multiplayer tab, option i reads i + 1 here, so the lowest choice shown is
			// 1.
			Options(sp.maxBotsDropdown, "1", "2", "3", "4", "5", "6");
			Caption(sp.gameModeDropdown, sp.gameModeDropdownText, sp.tab2Elements[0]);
			Caption(sp.maxBotsDropdown, sp.maxBotsDropdownText, sp.tab2Elements[0]);
			// The quest list belongs to the first tab, the free play's choices to the second.
			sp.questContent.SetParent(sp.tab1Elements[0], false);
			sp.gameModeDropdown.onValueChanged.AddPersistentListener(sp, "OnGameModeChanged");
			sp.maxBotsDropdown.onValueChanged.AddPersistentListener(sp, "OnMaxBotsChanged");
		}

		static void SetUpSettings(UITabSettings settings)
		{
			// This tab has three tabs, and the region dropdown goes on the first.
			Fill(settings, "tabButtons", 3, "tab1Elements", 2, "tab2Elements", 2, "tab3Elements", 2);
			Options(settings.regionDropdown, "Region.0", "Region.1", "Region.2", "Region.3", "Region.4", "Region.5");
			Caption(settings.regionDropdown, settings.regionDropdownText, settings.tab1Elements[0]);
			settings.highQualityToggle.onValueChanged.AddPersistentListener(settings, "OnHighQualityChanged");
			settings.soundToggle.onValueChanged.AddPersistentListener(settings, "OnSoundChanged");
			settings.autoAimToggle.onValueChanged.AddPersistentListener(settings, "OnAutoAimChanged");
			settings.showPlayerNamesToggle.onValueChanged.AddPersistentListener(settings, "OnShowNamesChanged");
			settings.regionDropdown.onValueChanged.AddPersistentListener(settings, "OnRegionChanged");
		}

		static void SetUpTop(UITop top)
		{
			top.rowPrefab = Row<UIRatingRow>("RatingRow");
			Fill(top, "tabButtons", 3);
		}

		/// <summary>A dropdown on its tab, with its caption (the Text that shows the chosen option) as a child.</summary>
		static void Caption(Dropdown dropdown, Text caption, Transform tab)
		{
			// The dropdown moves first and its caption then goes under it, so the caption ends up
			// on the same tab.
			dropdown.transform.SetParent(tab, false);
			caption.transform.SetParent(dropdown.transform, false);
			dropdown.captionText = caption;
		}

		/// <summary>The Text of a button: a Button with its label as a child.</summary>
		static Text ButtonText(Transform parent, string name)
		{
			Button b = Add<Button>(name, parent);
			return Add<Text>("Text", b.transform);
		}

		static void Options(Dropdown d, params string[] texts)
		{
			// Options are appended and never cleared, so calling this twice on one dropdown lists
			// each text twice.
			foreach (string t in texts) d.options.Add(new Dropdown.OptionData(t));
		}

		static GameObject Row<T>(string name) where T : Component
		{
			// The row is built with no parent, outside the canvas, and turned into a prefab.
			RectTransform rt = UI(name, null);
			rt.gameObject.AddComponent<Button>();
			Fill(rt.gameObject.AddComponent<T>());
			return Prefab(rt.gameObject);
		}

		static ScrollSnap Dialogs(UIMessageBoxController c, Canvas canvas)
		{
			Transform p = c.transform;
			c.screenLock = UI("screenLock", p);
			c.standart = Box<UIMessageBox>("standart", p, "Button.Close");
			c.buySuccess = Box<UIMessageBox>("buySuccess", p, "Button.Close");
			UIOutOfMoneyMessageBox outOfMoney = Dialog<UIOutOfMoneyMessageBox>("outOfMoney", p, "MessageBox.AddMoney.Header");
			outOfMoney.buttonText1000 = ButtonText(outOfMoney.transform, "buy1000");
			outOfMoney.buttonText4500 = ButtonText(outOfMoney.transform, "buy4500");
			outOfMoney.buttonText8000 = ButtonText(outOfMoney.transform, "buy8000");
			outOfMoney.buttonText30000 = ButtonText(outOfMoney.transform, "buy30000");
			outOfMoney.buttonText100000 = ButtonText(outOfMoney.transform, "buy100000");
			// There are five mask slots, one per buy button above.
			c.outOfMoney = Fill(outOfMoney, "buttonTextMasks", 5);
			RectTransform buyVip = Box<UIMessageBox>("buyVip", p, "MessageBox.BuyVip.Text");
			// The buy button and its text are both direct children of the dialog.
			Add<UIBuyVipButton>("BuyButton", buyVip).buyButtonText = ButtonText(buyVip, "buyVipButton");
			c.buyVip = buyVip;
			c.changeLanguage = Box<UIMessageBox>("changeLanguage", p, "MessageBox.SelectLanguage.Header", "English", "Russian");
			c.outOfLevel = Box<UIMessageBox>("outOfLevel", p);
			c.outOfLevelWithVip = Box<UIMessageBox>("outOfLevelWithVip", p, "MainMenu.GetVip");
			UIConsoleMessageBox console = Dialog<UIConsoleMessageBox>("console", p);
			console.rowPrefab = Row<UIConsoleRow>("ConsoleRow");
			c.console = (RectTransform)Fill(console).transform;
			RectTransform buyActiveCell = Box<UIMessageBox>("buyActiveCell", p, "BuyCell");
			Add<UIBuyActiveCellButton>("BuyButton", buyActiveCell).buyButtonText = ButtonText(buyActiveCell, "buyCellButton");
			c.buyActiveCell = buyActiveCell;
			UIChestMessageBox chest = Dialog<UIChestMessageBox>("chest", p, "Chest");
			chest.rowPrefab = Row<UIChestRow>("ChestRow");
			c.chest = (RectTransform)Fill(chest).transform;
			c.inventoryItem = Box<UIInventoryItemMessageBox>("inventoryItem", p, "Item.Description");
			c.activeInventoryFull = Box<UIMessageBox>("activeInventoryFull", p);
			UISelectCharacterMessageBox select = Dialog<UISelectCharacterMessageBox>("selectCharacter", p, "Profile.PersonalData.SelectCharacter");
			select.expNeeded = Label(select.transform, "Profile.PersonalData.SelectCharacter.ExpNeedHelp");
			Fill(select);
			c.selectCharacter = (RectTransform)select.transform;
			UICreateBattleMessageBox create = Dialog<UICreateBattleMessageBox>("createBattle", p, "CreateBattle.Header");
			create.rowPrefab = Row<UIArenaRow>("CreateArenaRow");
			c.createBattle = (RectTransform)Fill(create).transform;
			c.outOfWeapon = Box<UIMessageBox>("outOfWeapon", p);
			c.battleInvalidVersion = Box<UIMessageBox>("battleInvalidVersion", p);
			c.battleInvalidVersionWithUpdate = Box<UIInvalidBattleVersionMessageBox>("battleInvalidVersionWithUpdate", p);
			c.forceTraning = Box<UIMessageBox>("forceTraning", p, "Fights.Traning");
			UILevelUpMessageBox levelUp = Dialog<UILevelUpMessageBox>("levelUp", p, "MessageBox.LevelUp.Header", "MessageBox.LevelUp.Items");
			// Level-up rows reuse the chest row type, under their own prefab.
			levelUp.rowPrefab = Row<UIChestRow>("LevelUpRow");
			c.levelUp = (RectTransform)Fill(levelUp).transform;
			c.login = Fill(Dialog<UILoginMessageBox>("login", p, "Login.MessageBox.Header"));
			UISignUpMessageBox registration = Fill(Dialog<UISignUpMessageBox>("registration", p, "PrivacyPolicy"));
			// Both privacy toggles, one per language, call the same handler.
			registration.ruPrivacyAgree.onValueChanged.AddPersistentListener(registration, "OnPrivacyChecked");
			registration.engPrivacyAgree.onValueChanged.AddPersistentListener(registration, "OnPrivacyChecked");
			c.registration = registration;
			UIResetPasswordMessageBox reset = Dialog<UIResetPasswordMessageBox>("resetPassword", p);
			InputField email = Add<InputField>("email", reset.transform);
			reset.emailText = email.textComponent = Add<Text>("Text", email.transform);
			c.resetPassword = (RectTransform)Fill(reset).transform;
			c.userAccount = Fill(Dialog<UIUserAccountMessageBox>("userAccount", p));
			c.buyConfirmation = Box<UIBuyConfirmationMessageBox>("buyConfirmation", p, "Button.Yes", "Button.No");
			c.blocked = Box<UIMessageBox>("blocked", p);
			c.confirmLogOut = Box<UIMessageBox>("confirmLogOut", p, "Button.Yes", "Button.No");
			c.confirmAppExit = Box<UIMessageBox>("confirmAppExit", p, "Button.Yes", "Button.No");
			c.forceAppUpdate = Box<UIForceAppUpdateMessageBox>("forceAppUpdate", p);
			c.rateUs = Box<UIMessageBox>("rateUs", p);
			c.socialInvite = Box<UISocialInViteMessageBox>("socialInvite", p, "Button.InviteFriends", "Button.ConnectToGroup");
			c.privacyPolicy = Box<UIPrivacyPolicyMessageBox>("privacyPolicy", p, "PrivacyPolicy");
			c.about = Box<UIAboutMessageBox>("about", p, "About");
			UISelectArenaMessageBox arena = Dialog<UISelectArenaMessageBox>("arena", p, "CreateFight.SelectArena");
			arena.arenaRowPrefab = Row<UIArenaRow>("ArenaRow");
			c.arena = (RectTransform)Fill(arena).transform;

			// The character carousel inside the select-character dialog.
			ScrollSnap snap = Add<ScrollSnap>("Carousel", select.transform);
			snap.messagexBox = select;
			snap.canvas = canvas;
			snap.scroll = Add<ScrollRect>("Scroll", snap.transform);
			snap.scroll.viewport = UI("Viewport", snap.scroll.transform);
			snap.content = UI("Content", snap.scroll.viewport);
			snap.scroll.content = snap.content;
			// There is one slot per CHARACTER value, indexed by that value.
			snap.Characters = new SelectCharacter[(int)CHARACTER.MAX_CHARACTERS];
			for (int i = 0; i < snap.Characters.Length; i++)
			{
				SelectCharacter character = Add<SelectCharacter>("Character" + i, snap.content);
				character.gameObject.AddComponent<Image>();
				character.type = (CHARACTER)i;
				snap.Characters[i] = character;
				// Characters are spaced 200 units apart along x, so Character3 sits at x 600.
				character.transform.localPosition = new Vector3(200 * i, 0, 0);
				Fill(character);
			}
			return snap;
		}
	}
}
