using System;
using System.Collections;
using System.Globalization;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Multiplayer on the Photon stand-in. Opening the panel shows the blocked dialog of the integrity check,
	/// which stays in force; each test hides that dialog and calls the panel's handlers as its buttons would.
	/// </summary>
	public class MultiplayerTests
	{
		/// <summary>
		/// Logs in as a registered user and opens the multiplayer panel. `before` runs after the
		/// account exists and before login, so rooms it makes are there when the list is first
		/// built. The caller disposes the returned session.
		/// </summary>
		static Session Online(string prefs = null, Action<Session> before = null)
		{
			Session game = new Session(prefs);
			// The account has to exist before the login dialog submits it, or OnLogIn fails.
			game.Static("Parse.ParseServer", "AddUser", "tom", "pw", null, new object[0]);
			if (before != null) before(game);
			game.Run("call UITabMainMenu.OnUserAccountPressed", "set UILoginMessageBox.loginField tom", "set UILoginMessageBox.passwordField pw", "call UILoginMessageBox.OnLogIn", "wait 1",
				"call UIMessageBox.OnButonClose", "call UITabMainMenu.OnOpenMultiplayer");
			// Checks that the integrity check still blocks the panel, since every test here hides
			// that dialog.
			Assert.Contains("[blocked]", game.Screen());
			game.Run("call UIMessageBoxController.HideAll", "wait 2");
			return game;
		}

		/// <summary>A room on the stand-in server, made by other players as a run types it.</summary>
		static void Room(Session game, string name, int max, int players, string roomName, string more = "", int mode = 0, string version = "63")
		{
			// roomName is quoted because names hold spaces, and `more` comes last so a test can
			// add properties. Room(g, "f", 2, 2, "Full fight") types: room f 2 2 arena=Castle
			// gameMode=0 "roomName=Full fight" version=63 password= botCount=0
			game.Run(string.Format("room {0} {1} {2} arena=Castle gameMode={3} \"roomName={4}\" version={5} password= botCount=0 {6}", name, max, players, mode, roomName, version, more));
		}

		[Fact]
		public void TheListShowsTheServersRoomsFilteredAndNewestFirstOrTheWelcomeRoom()
		{
			using (Session game = Online())
				Assert.Contains("[multiplayer] Welcome", game.Screen());
			using (Session game = Online(before: g =>
			{
				// Written in the invariant culture and quoted because the date holds a space. The
				// rooms differ by an hour, so the newest-first order is certain.
				Room(g, "a", 8, 2, "Older fight", "\"fightUpTime=" + DateTime.Now.AddHours(-1).ToString(CultureInfo.InvariantCulture) + "\"");
				Room(g, "b", 8, 3, "Newer fight", "\"fightUpTime=" + DateTime.Now.ToString(CultureInfo.InvariantCulture) + "\"");
				// A time the game cannot read: the room is listed last.
				Room(g, "g", 8, 1, "Odd time", "fightUpTime=yesterday");
				// Each of the next four rooms is kept off the list for a different reason: hidden,
				// unknown mode, no players, no free place.
				Room(g, "c", 8, 1, "Training", "hidden=1");
				Room(g, "d", 8, 1, "Odd mode", mode: 3);
				Room(g, "e", 8, 0, "Empty");
				Room(g, "f", 2, 2, "Full fight");
			}))
			{
				string screen = game.Screen();
				Assert.True(screen.IndexOf("[multiplayer] Newer fight") < screen.IndexOf("[multiplayer] Older fight"));
				Assert.True(screen.IndexOf("[multiplayer] Older fight") < screen.IndexOf("[multiplayer] Odd time"));
				// The welcome room shows only when no room is listed.
				foreach (string hidden in new[] { "Training", "Odd mode", "Empty", "Full fight", "Welcome" }) Assert.DoesNotContain(hidden, screen);
				Assert.Contains("[multiplayer] Any level", screen);
				// The full room and the one of an unknown mode are counted but not listed.
				Assert.Contains("Active battles: 5   Full battles: 1", screen);
			}
			// A device of another culture and calendar lists them as well.
			CultureInfo culture = CultureInfo.CurrentCulture;
			// This culture has its own calendar and number formats, so the list must not depend on
			// how the device formats dates. The finally restores the culture for the tests that
			// follow.
			CultureInfo.CurrentCulture = new CultureInfo("ar-SA");
			try
			{
				using (Session game = Online(before: g => Room(g, "a", 8, 2, "Evening fight")))
					Assert.Contains("[multiplayer] Evening fight", game.Screen());
			}
			finally { CultureInfo.CurrentCulture = culture; }
		}

		[Fact]
		public void JoiningARoomLoadsItsArenaAndTheChecksRefuse()
		{
			using (Session game = Online(before: g =>
			{
				Room(g, "limit", 8, 1, "High level", "levelLimit=5");
				Room(g, "newer", 8, 1, "Newer version", version: "70");
				Room(g, "older", 8, 1, "Older version", version: "50");
				Room(g, "open", 8, 1, "Open fight");
			}))
			{
				// Rows are found by their shown name each time, because the list order comes from
				// the game's sorting.
				Func<string, int> row = name =>
				{
					IList rows = game.FindAll("UIBattleRow");
					for (int i = 0; i < rows.Count; i++) if ((string)Session.Get(Session.Get(rows[i], "battleName"), "text") == name) return i;
					return -1;
				};
				game.Run("call UIBattleRow[" + row("High level") + "].OnBattleSelect", "call UITabMultiplayer.OnJoinBattle");
				// A room with levelLimit=5 accepts levels 4 to 6, and the player is outside that
				// range.
				Assert.Contains("[standart] Your level does not fit this battle.: 4 - 6", game.Screen());
				game.Run("call UIMessageBox.OnButonClose", "call UIBattleRow[" + row("Newer version") + "].OnBattleSelect", "call UITabMultiplayer.OnJoinBattle");
				// A newer room version offers the update dialog and an older one gives the plain
				// dialog. Both show the player's own version, 63.
				Assert.Contains("[battleInvalidVersionWithUpdate] This battle runs another version of the game. 63", game.Screen());
				game.Run("call UIMessageBox.OnButonClose", "call UIBattleRow[" + row("Older version") + "].OnBattleSelect", "call UITabMultiplayer.OnJoinBattle");
				Assert.Contains("[battleInvalidVersion] This battle runs another version of the game. 63", game.Screen());
				// Offline only for this one join. The finally clears it so the next join and later
				// tests go online.
				Environment.SetEnvironmentVariable("GAME_OFFLINE", "1");
				try { game.Run("call UIMessageBox.OnButonClose", "call UIBattleRow[" + row("Open fight") + "].OnBattleSelect", "call UITabMultiplayer.OnJoinBattle"); }
				finally { Environment.SetEnvironmentVariable("GAME_OFFLINE", null); }
				Assert.Contains("No internet connection.", game.Screen());
				// Selecting the same row twice joins it without OnJoinBattle.
				game.Run("call UIMessageBox.OnButonClose", "call UIBattleRow[" + row("Open fight") + "].OnBattleSelect", "call UIBattleRow[" + row("Open fight") + "].OnBattleSelect", "wait 12");
				Assert.Equal("open", Session.Get(game.Static("PhotonNetwork", "room"), "name"));
				Assert.Equal("Castle_1", game.Static("UnityEngine.Application", "loadedLevelName"));
				Assert.True((bool)Session.Call(BattleTests.Human(game), "IsSpawned"));
			}
		}

		[Fact]
		public void CreatingABattleMakesARoomWithThePanelsSettingsAndKeepsItsBots()
		{
			using (Session game = Online())
			{
				// The dropdowns take indices: maxPlayers index 2 gives a room of 4, and
				// levelToggle gives levelLimit 1.
				game.Run("call UITabMultiplayer.OnOpenCreateBattle", "set UITabMultiplayer.gameModeDropdown 2", "set UITabMultiplayer.maxPlayersDropdown 2",
					"set UITabMultiplayer.maxBotsDropdown 2", "set UITabMultiplayer.battleName \"Big fight\"", "set UITabMultiplayer.levelToggle true", "call UITabMultiplayer.OnStart", "wait 16");
				object room = game.Static("PhotonNetwork", "room");
				IDictionary props = (IDictionary)Session.Get(room, "customProperties");
				Assert.Equal("Big fight", props["roomName"]);
				Assert.Equal(2, props["gameMode"]);
				Assert.Equal(2, props["botCount"]);
				Assert.Equal(1, props["levelLimit"]);
				Assert.Equal("63", props["version"]);
				Assert.Equal(4, Session.Get(room, "maxPlayers"));
				Assert.True((bool)game.Static("PhotonNetwork", "isMasterClient"));
				Assert.False((bool)game.Static("PhotonNetwork", "offlineMode"));
				// The host and the two bots set by botCount.
				Assert.Equal(3, game.FindAll("MonoPlayer").Count);
			}
		}

		[Fact]
		public void TheArenaDialogListsTheArenasAndTheChoiceIsUsedByTheNextBattle()
		{
			using (Session game = Online())
			{
				game.Run("call UITabMultiplayer.OnOpenCreateBattle", "call UITabMultiplayer.OnSelectArena");
				string screen = game.Screen();
				Assert.Contains("[arena] Small arena", screen);
				Assert.Contains("[arena] Castle", screen);
				// Row 1 is Castle. The choice is saved in HeroSettings before the dialog closes,
				// and the next room uses it.
				game.Run("call UIArenaRow[1].OnArenaChanged", "call UIMessageBox.OnButonClose");
				Assert.Contains("Arena-Castle", game.Pref("HeroSettings"));
				game.Run("call UITabMultiplayer.OnStart", "wait 12");
				Assert.Equal("Castle", ((IDictionary)Session.Get(game.Static("PhotonNetwork", "room"), "customProperties"))["arena"]);
			}
		}

		[Fact]
		public void ChatSendsAMessageWithBadWordsMaskedAndAnEmptyOneSendsNothing()
		{
			using (Session game = Online())
			{
				// Each masked word keeps its length: "idiot" becomes five asterisks, in the chat
				// dialog and on the battle canvas.
				game.Run("call UITabMultiplayer.OnOpenCreateBattle", "call UITabMultiplayer.OnStart", "wait 12", "touch 1200 650 down", "touch 1200 650 up",
					"call UIBattleMenuMessageBox.OnChat", "set UIChatMessageBox.messageInput \"hello idiot you idiot\"", "call UIChatMessageBox.OnSend");
				string screen = game.Screen();
				Assert.Contains("[chat] Player: hello ***** you *****", screen);
				Assert.Contains("[Canvas] Player: hello ***** you *****", screen);
				// Counting lines shows that the empty message adds nothing.
				int lines = screen.Split('\n').Length;
				game.Run("set UIChatMessageBox.messageInput \"\"", "call UIChatMessageBox.OnSend");
				Assert.Equal(lines, game.Screen().Split('\n').Length);
			}
		}

		[Fact]
		public void AFailedJoinReturnsToTheMenuWithTheNetworkErrorPopUp()
		{
			using (Session game = Online(before: g => Room(g, "full", 2, 1, "Almost full")))
			{
				// Another player takes the last place before the player gets in.
				game.Run("call UIBattleRow.OnBattleSelect", "room full 2", "call UITabMultiplayer.OnJoinBattle", "wait 15");
				Assert.Equal("MainMenu", game.Static("UnityEngine.Application", "loadedLevelName"));
				Assert.Contains("could not join the battle", game.Screen());
			}
		}
	}
}
