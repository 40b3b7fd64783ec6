using System;
using Xunit;

namespace Tests
{
	/// <summary>The menu jobs, each run from the start through the uGUI panels and dialogs of "MainMenu".</summary>
	public class MenuTests
	{
		/// <summary>
		/// Builds a date the given number of days from now; a negative count gives a past date.
		/// </summary>
		static string Later(int days) { return DateTime.Now.AddDays(days).ToString(); }

		/// <summary>The entries of a saved inventory (id-slot-end, written in hash order), sorted.</summary>
		static string Items(string inventory)
		{
			string[] items = inventory.Split('&');
			// Ordinal order is fixed, unlike culture order, so the expected strings don't depend
			// on the machine.
			Array.Sort(items, StringComparer.Ordinal);
			return string.Join("&", items);
		}

		[Fact]
		public void SelectingALanguageChangesEveryTextAndIsAppliedAtTheNextStart()
		{
			string prefs;
			using (Session game = new Session())
			{
				game.Run("call UITabMainMenu.OnOpenSettings", "call UITabSettings.ChangeLanguage");
				Assert.Contains("[settings] Settings", game.Screen());
				// Index 0 is the Russian entry, as the texts below show.
				game.Run("call UITabSettings.SelectLanguage 0");
				string screen = game.Screen();
				Assert.Contains("[settings] Настройки", screen);
				Assert.DoesNotContain("[settings] Settings", screen);
				Assert.Contains("S_La-russian", game.Pref("HeroSettings"));
				prefs = game.PrefsFile;
			}
			using (Session again = new Session(prefs))
				Assert.Contains("[mainMenu] Профиль", again.Screen());
		}

		[Fact]
		public void SettingsAreSavedReadBackAtTheNextStartAndSoundOffMutes()
		{
			string prefs;
			using (Session game = new Session())
			{
				game.Run("call UITabMainMenu.OnOpenSettings", "set UITabSettings.soundToggle false", "set UITabSettings.highQualityToggle false",
					"set UITabSettings.autoAimToggle false", "set UITabSettings.showPlayerNamesToggle true", "set UITabSettings.regionDropdown 3");
				string settings = game.Pref("HeroSettings");
				// Each setting is saved as a key and a 0/1 value; the region keeps its dropdown
				// index.
				foreach (string s in new[] { "S_So-0", "S_Hq-0", "S_Aa-0", "S_Np-1", "S_Ri-3" }) Assert.Contains(s, settings);
				Assert.Equal(0f, Session.Get(game.Find("UnityEngine.AudioSource"), "volume"));
				prefs = game.PrefsFile;
			}
			using (Session again = new Session(prefs))
			{
				again.Run("call UITabMainMenu.OnOpenSettings");
				object settings = again.Find("UITabSettings");
				Assert.False((bool)Session.Get(Session.Get(settings, "soundToggle"), "isOn"));
				Assert.False((bool)Session.Get(Session.Get(settings, "highQualityToggle"), "isOn"));
				Assert.Equal(3, Session.Get(Session.Get(settings, "regionDropdown"), "value"));
				Assert.True((bool)Session.Get(Session.Get(settings, "showPlayerNamesToggle"), "isOn"));
			}
		}

		[Fact]
		public void PrivacyPolicyAndAboutOpenWithTheirTexts()
		{
			using (Session game = new Session())
			{
				game.Run("call UITabMainMenu.OnOpenSettings", "call UITabSettings.OnOpenPrivacyPolicy");
				Assert.Contains("[privacyPolicy] <i>Privacy policy</i> / This policy says", game.Screen());
				game.Run("call UIMessageBox.OnButonClose", "call UITabSettings.OnOpenAbout");
				Assert.Contains("[about] Developers / Version: 63", game.Screen());
			}
		}

		[Fact]
		public void SupportLinksOpenTheAddressesUtilsBuilds()
		{
			using (Session game = new Session())
			{
				string log = game.Run("call UITabMainMenu.OnOpenSettings", "call UITabSettings.OnSendEmail", "call UITabSettings.OnOpenCommunity", "call UITabSettings.OnRateUs");
				Assert.Contains("OpenURL: mailto:support@example.com", log);
				Assert.Contains("OpenURL: http://social.example/facebook?ref=settings", log);
				Assert.Contains("OpenURL: http://play.google.com/store/apps/details?id=com.example.mobilegame&referrer=settings", log);
			}
		}

		[Fact]
		public void ProfileShowsLevelExpCoinsVipAndTheCellsOfTheSavedInventory()
		{
			// Slot 100 is the chest, so the chest holds one item. Cell 3 holds item 4, ending two
			// days from now.
			string prefs = Session.Prefs("HeroCreated", "1", "HeroName", "Zed", "HeroExp", "1000", "HeroVip", Later(5),
				"Soomla.Balance.currency_coin", "77", "HeroSettings", "PlLevel-3", "HeroInventory", "1-1-all&150-2-all&4-3-" + Later(2) + "&50-100-all");
			using (Session game = new Session(prefs))
			{
				game.Run("call UITabMainMenu.OnOpenCharacter");
				string screen = game.Screen();
				Assert.Contains("[profile] Level: 3", screen);
				Assert.Contains("[profile] Experience: 1000/5000", screen);
				Assert.Contains("[profile] Coins: 77", screen);
				Assert.Contains("[profile] VIP", screen);
				Assert.Contains("[profile] Items in the chest: 1", screen);
				Assert.Contains("[profile] Zed", screen);
				// The timed sword in cell 3 shows the time it has left.
				Assert.Matches(@"\[profile\] [12] d", screen);
			}
		}

		[Fact]
		public void ANewNickIsSavedAndABlankOnePutsTheStoredNickBack()
		{
			using (Session game = new Session())
			{
				game.Run("call UITabMainMenu.OnOpenCharacter", "set UITabProfile.nickName Hero42");
				Assert.Equal("Hero42", game.Pref("HeroName"));
				// A blank nick does not overwrite the stored one.
				game.Run("set UITabProfile.nickName \" \"");
				Assert.Equal("Hero42", game.Pref("HeroName"));
				Assert.Contains("[profile] Hero42", game.Screen());
			}
		}

		[Fact]
		public void ASkinTheLevelAllowsIsSavedOnCloseALockedOneIsNot()
		{
			string prefs = Session.Prefs("HeroCreated", "1", "HeroExp", "1000", "HeroSettings", "PlLevel-3", "HeroInventory", "1-1-all&150-2-all");
			using (Session game = new Session(prefs))
			{
				// Skin 9 is above level 3, so it can be viewed but not kept.
				game.Run("call UITabMainMenu.OnOpenCharacter", "call UITabProfile.SelectCharacter", "call UISelectCharacterMessageBox.SetSkin 9");
				string screen = game.Screen();
				Assert.Contains("[selectCharacter] Guard", screen);
				Assert.Contains("[selectCharacter] Reach the level to unlock this character.", screen);
				game.Run("call UISelectCharacterMessageBox.OnButonClose");
				Assert.NotEqual("9", game.Pref("HeroSkin"));
				game.Run("call UITabProfile.SelectCharacter", "call UISelectCharacterMessageBox.SetSkin 2", "call UISelectCharacterMessageBox.OnButonClose");
				Assert.Equal("2", game.Pref("HeroSkin"));
				Assert.Contains("[profile] Goblin", game.Screen());
			}
		}

		[Fact]
		public void InventoryMovesItemsBetweenChestAndCellsAndAFullSetOffersACell()
		{
			using (Session game = new Session())
			{
				game.Run("call UITabMainMenu.OnOpenCharacter", "call UITabProfile.OpenChestWithSlot 1");
				Assert.Contains("[inventoryItem] <i>Falchion</i>", game.Screen());
				// Moving to the chest rewrites the item's slot to 100.
				game.Run("call UIInventoryItemMessageBox.MoveToChest");
				Assert.Equal("1-100-all&150-2-all", Items(game.Pref("HeroInventory")));
				game.Run("call UITabProfile.OpenChestWithSlot 0");
				Assert.Contains("[chest] <i>Falchion</i>", game.Screen());
				game.Run("call UIChestRow.MoveItemToInventory");
				Assert.Equal("1-1-all&150-2-all", Items(game.Pref("HeroInventory")));
				// A bought potion takes the third and last active cell, so a bought axe stays in the chest and finds no cell.
				game.Static("Soomla.Store.StoreInventory", "GiveItem", "currency_coin", 500);
				game.Run("call UIPanelController.OpenMarket", "call UITabMarket.ShowItems", "call UIMarketRow.BuyItem", "call UIBuyConfirmationMessageBox.OnBuy", "call UIMessageBox.OnButonClose",
					"call UITabMarket.ShowAxes", "call UIMarketRow.BuyItem", "call UIBuyConfirmationMessageBox.OnBuy", "call UIMessageBox.OnButonClose");
				Assert.Equal("1-1-all&150-2-all&300-3-all&50-100-all", Items(game.Pref("HeroInventory")));
				game.Run("call UIPanelController.OpenProfile", "call UITabProfile.OpenChestWithSlot 0", "call UIChestRow.MoveItemToInventory");
				Assert.Contains("[buyActiveCell] All active cells are taken.", game.Screen());
			}
		}

		[Fact]
		public void BuyingAnActiveCellTakesItsPriceAndOpensOneMoreCell()
		{
			using (Session game = new Session())
			{
				// Slot 4 is past the three cells, so it offers to buy a cell. The starting 60
				// coins are not enough.
				game.Run("call UITabMainMenu.OnOpenCharacter", "call UITabProfile.OpenChestWithSlot 4", "call UIBuyActiveCellButton.BuyCell");
				Assert.Contains("[outOfMoney] Not enough coins", game.Screen());
				game.Static("Soomla.Store.StoreInventory", "GiveItem", "currency_coin", 300);
				game.Run("call UIMessageBox.OnButonClose", "call UITabProfile.OpenChestWithSlot 4", "call UIBuyActiveCellButton.BuyCell");
				Assert.Contains("A new active cell is open.", game.Screen());
				// 60 plus 300 given, less the cell's price of 200.
				Assert.Equal(360 - 200, game.Coins);
				Assert.Contains("IACount-1", game.Pref("HeroSettings"));
				game.Run("call UIMessageBox.OnButonClose", "call UITabProfile.OpenChestWithSlot 4");
				Assert.Contains("[chest] Choose an item", game.Screen());
			}
		}

		[Fact]
		public void EachMarketTabListsTheItemsNotOwnedSortedByLevel()
		{
			using (Session game = new Session())
			{
				string swords = game.Run("call UITabMainMenu.OnOpenMarket", "show");
				Assert.DoesNotContain("Falchion", swords);
				// Rows run from the lowest level up.
				Assert.True(swords.IndexOf("Rented sword") < swords.IndexOf("Long sword") && swords.IndexOf("Long sword") < swords.IndexOf("Poisoned sword"));
				Assert.Contains("Battle axe", game.Run("call UITabMarket.ShowAxes", "show"));
				Assert.Contains("Claymore", game.Run("call UITabMarket.Show2Swords", "show"));
				Assert.Contains("Leather cap", game.Run("call UITabMarket.ShowHelmets", "show"));
				Assert.Contains("Small potion", game.Run("call UITabMarket.ShowItems", "show"));
				string shields = game.Run("call UITabMarket.ShowShields", "show");
				Assert.Contains("Wooden shield", shields);
				Assert.DoesNotContain("Black shield", shields);
			}
		}

		[Fact]
		public void BuyingAnItemTakesItsPriceOwnsItAndChecksLevelAndCoins()
		{
			using (Session game = new Session())
			{
				game.Run("call UITabMainMenu.OnOpenMarket", "call UIMarketRow.BuyItem");
				Assert.Contains("[buyConfirmation] Buy \"Rented sword\" for 30 coins for 3 days?", game.Screen());
				game.Run("call UIBuyConfirmationMessageBox.OnBuy");
				// 60 less the price of 30.
				Assert.Equal(30, game.Coins);
				// Item 4 is saved in cell 3 with an end date in place of "all".
				Assert.Matches("(^|&)4-3-[0-9]", game.Pref("HeroInventory"));
				string screen = game.Screen();
				Assert.Contains("The item is in your chest.", screen);
				Assert.DoesNotContain("Rented sword", screen);
				// Long sword: level 2 for a level 1 player (not VIP).
				game.Run("call UIMessageBox.OnButonClose", "call UIMarketRow[1].BuyItem", "call UIBuyConfirmationMessageBox.OnBuy");
				Assert.Contains("[outOfLevelWithVip] Your level is too low for this item.", game.Screen());
				// Short sword costs 40.
				game.Run("call UIMessageBox.OnButonClose", "call UITabMarket.ShowSwords", "call UIMarketRow[0].BuyItem", "call UIBuyConfirmationMessageBox.OnBuy");
				Assert.Contains("[outOfMoney]", game.Screen());
				Assert.Equal(30, game.Coins);
			}
		}

		[Fact]
		public void CoinPacksComeFromTheStoreAndARealPurchaseAnswersUnpaid()
		{
			using (Session game = new Session())
			{
				game.Run("call UITabMainMenu.OnOpenMarket", "call UITabMarket.OnShowBuyCoins");
				string screen = game.Screen();
				foreach (string pack in new[] { "1000 coins for $0.99", "4500 coins for $2.99", "8000 coins for $3.99", "30000 coins for $9.99", "100000 coins for $19.99" })
					Assert.Contains("[outOfMoney] " + pack, screen);
				game.Run("call UIOutOfMoneyMessageBox.OnBuy1000Coins");
				// Without a paid answer from the store, the purchase gives nothing and coins stay
				// at 60.
				Assert.Equal(60, game.Coins);
				// Cancelled: the buttons are unlocked again.
				Assert.True((bool)Session.Get(game.Find("UnityEngine.UI.Button", 0), "interactable"));
				Assert.False((bool)Session.Get(Session.Get(Session.Get(game.Find("UIOutOfMoneyMessageBox"), "activityIndicator"), "gameObject"), "activeSelf"));
				// The variable is set only around this call and cleared even if it throws.
				Environment.SetEnvironmentVariable("GAME_OFFLINE", "1");
				try { game.Run("call UIOutOfMoneyMessageBox.OnBuy4500Coins"); }
				finally { Environment.SetEnvironmentVariable("GAME_OFFLINE", null); }
				Assert.Contains("No internet connection.", game.Screen());
				game.Static("Soomla.Store.SoomlaStore", "MarketAnswersPaid", true);
				game.Run("call UIMessageBox.OnButonClose", "call UIOutOfMoneyMessageBox.OnBuy1000Coins");
				// Once the store answers paid, the same pack adds 1000 to the 60.
				Assert.Equal(1060, game.Coins);
				Assert.Contains("Coins added.", game.Screen());
			}
		}

		[Fact]
		public void VipTakesItsPriceShowsTheBadgeAndDoublesExperience()
		{
			using (Session game = new Session())
			{
				game.Run("call UITabMainMenu.OnOpenMarket", "call UITabMarket.OnShowBuyVip", "call UIBuyVipButton.BuyVip");
				Assert.Contains("[outOfMoney]", game.Screen());
				// Without VIP this stats update gives 2 experience.
				game.Run("call GameController.UpdateUserStats true false false false false");
				Assert.Equal("2", game.Pref("HeroExp"));
				game.Static("Soomla.Store.StoreInventory", "GiveItem", "currency_coin", 500);
				game.Run("call UIMessageBox.OnButonClose", "call UITabMarket.OnShowBuyVip", "call UIBuyVipButton.BuyVip");
				Assert.Contains("You are VIP now.", game.Screen());
				// 60 plus 500 given, less the VIP price of 500.
				Assert.Equal(60, game.Coins);
				Assert.True(DateTime.Parse(game.Pref("HeroVip")) > DateTime.Now.AddDays(7));
				game.Run("call GameController.UpdateUserStats true false false false false");
				// With VIP the same update adds 4, double the 2 before.
				Assert.Equal("6", game.Pref("HeroExp"));
				game.Run("call UIMessageBox.OnButonClose", "call UIPanelController.OpenProfile");
				Assert.Contains("[profile] VIP", game.Screen());
			}
		}

		[Fact]
		public void ANewLevelShowsItsItemsOnceAtTheNextMenuStart()
		{
			string prefs = Session.Prefs("HeroCreated", "1", "HeroExp", "1000", "HeroInventory", "1-1-all&150-2-all");
			using (Session game = new Session(prefs))
			{
				string screen = game.Screen();
				Assert.Contains("[levelUp] New items in the market:", screen);
				// The replace lets either item name satisfy the check.
				Assert.Contains("[levelUp] <i>Poisoned", screen.Replace("Shield breaker", "Poisoned"));
				Assert.Contains("PlLevel-3", game.Pref("HeroSettings"));
			}
			// The same prefs again: the level's items are not shown a second time.
			using (Session again = new Session(prefs))
				Assert.DoesNotContain("[levelUp]", again.Screen());
			// A level that opens no items shows the plain box; closing it goes on to the next pop-up.
			prefs = Session.Prefs("HeroCreated", "1", "HeroExp", "5150000", "HeroInventory", "1-1-all&150-2-all", "HeroSettings", "RunCounter-5");
			using (Session game = new Session(prefs))
			{
				Assert.Contains("[standart] You have reached a new level.", game.Screen());
				game.Run("call UIMessageBox.OnButonClose");
				Assert.Contains("[rateUs]", game.Screen());
			}
		}

		[Fact]
		public void TheFpsLabelAndTheConsoleShowAndClearEmptiesTheLog()
		{
			string prefs = Session.Prefs("HeroCreated", "1", "HeroInventory", "1-1-all&150-2-all", "HeroSettings", "Log-1&Fps-1");
			using (Session game = new Session(prefs))
			{
				Assert.Contains(" fps)", game.Screen());
				// The email link writes a log line, so the console has something to show.
				game.Run("call UITabMainMenu.OnOpenSettings", "call UITabSettings.OnSendEmail", "call UITabSettings.ShowConsole");
				// The console's header line is removed first, so the match needs a real log line.
				Assert.Matches(@"\[console\] .+", game.Screen().Replace("[console] Message", ""));
				game.Run("call UIConsoleMessageBox.OnButtonClear");
				Assert.DoesNotContain("[console] ", game.Screen().Replace("[console] Message", ""));
			}
		}

		[Fact]
		public void EscapeOnTheMainPanelAsksAndTheConfirmQuits()
		{
			using (Session game = new Session())
			{
				game.Run("key Escape down", "key Escape up");
				Assert.Contains("[confirmAppExit] Do you really want to quit the game?", game.Screen());
				game.Run("call UITabMainMenu.OnExitApp");
				Assert.True((bool)Session.Get(game.Host, "Finished"));
			}
		}

		[Fact]
		public void RateUsAndSocialInviteShowOnceAfterEnoughStarts()
		{
			string prefs = Session.Prefs("HeroCreated", "1", "HeroInventory", "1-1-all&150-2-all", "HeroSettings", "RunCounter-5");
			using (Session game = new Session(prefs))
				Assert.Contains("[rateUs]", game.Screen());
			// The same prefs again: the pop-up shown at the first start does not come back.
			using (Session again = new Session(prefs))
				Assert.DoesNotContain("[rateUs]", again.Screen());
			// The rate-us mark and the higher run counter bring the social invite in its place.
			prefs = Session.Prefs("HeroCreated", "1", "HeroInventory", "1-1-all&150-2-all", "HeroSettings", "RunCounter-15&SocialPopup.RateUs-1");
			using (Session game = new Session(prefs))
				Assert.Contains("[socialInvite]", game.Screen());
			using (Session again = new Session(prefs))
				Assert.DoesNotContain("[socialInvite]", again.Screen());
		}

		[Fact]
		public void ExpiredItemsAndAnExpiredVipAreRemovedAtMenuStart()
		{
			string prefs = Session.Prefs("HeroCreated", "1", "HeroVip", Later(-1), "HeroInventory", "1-1-all&150-2-all&4-3-" + Later(-1));
			using (Session game = new Session(prefs))
			{
				Assert.Equal("1-1-all&150-2-all", Items(game.Pref("HeroInventory")));
				Assert.Equal("", game.Pref("HeroVip"));
			}
		}
	
		[Fact]
		public void SavedInventoryEntriesThatBreakTheRulesAreDroppedAtStart()
		{
			// Slot 7 is past the three active cells, 9999 is no item, and a date with dashes splits into too many parts.
			string prefs = Session.Prefs("HeroCreated", "1", "HeroInventory", "1-1-all&150-2-all&2-7-all&9999-3-all&3-100-2026-12-01");
			using (Session game = new Session(prefs))
			{
				// The only chest entry is one of the dropped ones, so the chest is empty.
				Assert.Contains("[profile] Items in the chest: 0", game.Run("call UITabMainMenu.OnOpenCharacter", "show"));
				string market = game.Run("call UIPanelController.OpenMarket", "show");
				// Both swords are still for sale, so the dropped entries do not count as owned.
				Assert.Contains("Short sword", market);
				Assert.Contains("Long sword", market);
			}
		}
	}
}
