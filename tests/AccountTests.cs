using System;
using Xunit;

namespace Tests
{
	/// <summary>Accounts and cloud on the Parse stand-in, each job from the start through the uGUI dialogs.</summary>
	public class AccountTests
	{
		const string Parse = "Parse.ParseServer";

		/// <summary>
		/// Goes from the main menu through the login dialog to the sign-up dialog. The values are
		/// quoted because callers pass empty ones.
		/// </summary>
		internal static void SignUp(Session game, string name, string password, string confirm, string email, bool privacy = true)
		{
			game.Run("call UITabMainMenu.OnUserAccountPressed", "call UILoginMessageBox.OnSignUp", "set UISignUpMessageBox.loginText \"" + name + "\"",
				"set UISignUpMessageBox.passwordField \"" + password + "\"", "set UISignUpMessageBox.passwordConfirmField \"" + confirm + "\"",
				"set UISignUpMessageBox.emailText \"" + email + "\"", "set UISignUpMessageBox.engPrivacyAgree " + (privacy ? "true" : "false"),
				"call UISignUpMessageBox.OnCloudSignUp", "wait 1");
		}

		static void LogIn(Session game, string name, string password)
		{
			game.Run("call UITabMainMenu.OnUserAccountPressed", "set UILoginMessageBox.loginField \"" + name + "\"",
				"set UILoginMessageBox.passwordField \"" + password + "\"", "call UILoginMessageBox.OnLogIn", "wait 1");
		}

		/// <summary>
		/// Setting the variable to null removes it. Every caller wraps the offline step in
		/// try/finally so a failing step cannot leave later tests offline.
		/// </summary>
		static void Offline(bool on) { Environment.SetEnvironmentVariable("GAME_OFFLINE", on ? "1" : null); }

		[Fact]
		public void SignUpCreatesTheUserLogsInAndUploadsTheProfileAndTheNextStartIsStillLoggedIn()
		{
			Session game;
			using (game = new Session())
			{
				SignUp(game, "alice", "secret1", "secret1", "alice@example.com");
				Assert.Contains("[standart] You are signed up.", game.Screen());
				string id = (string)game.Static(Parse, "UserId", "alice");
				Assert.Equal("Player", game.Static(Parse, "Field", "_User", id, "nickname"));
				Assert.Equal(true, game.Static(Parse, "Field", "_User", id, "firstDataLoaded"));
				Assert.Equal("tag1", game.Static(Parse, "Field", "_User", id, "highscoreTag"));
			}
			// A restart that reuses the same prefs file and server data file, as the same device
			// would.
			using (Session again = new Session(game.PrefsFile, parseFile: game.ParseFile))
			{
				Assert.Contains("[userAccount] alice", again.Run("call UITabMainMenu.OnUserAccountPressed", "show"));
			}
		}

		[Fact]
		public void SignUpRefusesWhatTheCodeAndTheServerCheck()
		{
			using (Session game = new Session())
			{
				game.Static(Parse, "AddUser", "bob", "pw", "bob@example.com", new object[0]);
				// Each row holds login, password, confirmation, e-mail and the message expected.
				// The first row has an empty login.
				string[][] cases =
				{
					new[] { "", "a", "a", "x@example.com", "Error" },
					new[] { "carl", "a", "b", "x@example.com", "The passwords do not match." },
					new[] { "carl", "a", "a", "not-an-email", "The e-mail is not valid." },
					new[] { "bob", "a", "a", "x@example.com", "This login is already taken." },
					new[] { "carl", "a", "a", "bob@example.com", "This e-mail is already used." },
				};
				foreach (string[] c in cases)
				{
					SignUp(game, c[0], c[1], c[2], c[3]);
					Assert.Contains("[standart] " + c[4], game.Screen());
					game.Run("call UIMessageBox.OnButonClose", "call UIMessageBox.OnButonClose");
				}
				// With the privacy toggle off the sign-up button is locked.
				game.Run("call UITabMainMenu.OnUserAccountPressed", "call UILoginMessageBox.OnSignUp", "set UISignUpMessageBox.engPrivacyAgree false");
				Assert.False((bool)Session.Get(Session.Get(game.Find("UISignUpMessageBox"), "signUpButton"), "interactable"));
				game.Run("call UIMessageBox.OnButonClose");
				Offline(true);
				// The e-mail is empty, yet the refusal must be the offline one, and no user may
				// reach the server.
				try { SignUp(game, "carl", "a", "a", ""); } finally { Offline(false); }
				Assert.Contains("No internet connection.", game.Screen());
				Assert.Null(game.Static(Parse, "UserId", "carl"));
			}
		}

		[Fact]
		public void LogInReplacesTheLocalProfileWithTheCloudOneAndRefusesAWrongPassword()
		{
			using (Session game = new Session(boot: 0))
			{
				game.Static(Parse, "AddUser", "dora", "pw1", "dora@example.com", new object[] { "firstDataLoaded", true, "nickname", "Dora", "exp", 300, "money", 900,
					"inventory", "1-1-all&150-2-all&51-3-all", "settings", "S_Ra-1", "skin", 0, "kills", 7, "deaths", 2, "realkills", 0, "selfkills", 0, "vipdate", "", "quests", "", "role", 0 });
				game.Run("wait 10");
				LogIn(game, "dora", "wrong");
				Assert.Contains("[standart] Wrong login or password.", game.Screen());
				game.Run("call UIMessageBox.OnButonClose");
				LogIn(game, "", "pw1");
				Assert.Contains("[standart] Enter your login.", game.Screen());
				game.Run("call UIMessageBox.OnButonClose");
				LogIn(game, "dora", " ");
				Assert.Contains("[standart] Enter your password.", game.Screen());
				game.Run("call UIMessageBox.OnButonClose", "call UIMessageBox.OnButonClose");
				Offline(true);
				try { LogIn(game, "dora", "pw1"); } finally { Offline(false); }
				Assert.Contains("No internet connection.", game.Screen());
				game.Run("call UIMessageBox.OnButonClose", "call UIMessageBox.OnButonClose");
				LogIn(game, "dora", "pw1");
				Assert.Contains("[standart] You are logged in.", game.Screen());
				// The local prefs now hold the cloud profile's name, experience and coins in place
				// of the local ones.
				Assert.Equal("Dora", game.Pref("HeroName"));
				Assert.Equal("300", game.Pref("HeroExp"));
				Assert.Equal(900, game.Coins);
				Assert.Contains("51-3-all", game.Pref("HeroInventory"));
			}
		}

		[Fact]
		public void LoggingInFromMultiplayerGoesOnToTheMultiplayerPanel()
		{
			using (Session game = new Session())
			{
				game.Static(Parse, "AddUser", "erin", "pw", null, new object[0]);
				game.Run("call UITabMainMenu.OnOpenMultiplayer", "set UILoginMessageBox.loginField erin", "set UILoginMessageBox.passwordField pw", "call UILoginMessageBox.OnLogIn", "wait 1");
				Assert.NotNull(game.Find("UITabMultiplayer"));
			}
		}

		[Fact]
		public void ResetPasswordSendsToAKnownAddressAndRefusesABadOne()
		{
			using (Session game = new Session())
			{
				game.Static(Parse, "AddUser", "fred", "pw", "fred@example.com", new object[0]);
				game.Run("call UITabMainMenu.OnUserAccountPressed", "call UIMessageBoxController.ShowResetPassword", "set UIResetPasswordMessageBox.emailText bad-address", "call UIResetPasswordMessageBox.OnReset");
				Assert.Contains("[standart] The e-mail is not valid.", game.Screen());
				game.Run("call UIMessageBox.OnButonClose", "call UIMessageBoxController.ShowResetPassword", "set UIResetPasswordMessageBox.emailText fred@example.com", "call UIResetPasswordMessageBox.OnReset", "wait 1");
				Assert.Contains("A reset link was sent to your e-mail.", game.Screen());
				Assert.Contains("fred@example.com", (System.Collections.Generic.IEnumerable<string>)game.Static(Parse, "ResetMails"));
				game.Run("call UIMessageBox.OnButonClose", "call UIMessageBoxController.ShowResetPassword", "set UIResetPasswordMessageBox.emailText nobody@example.com", "call UIResetPasswordMessageBox.OnReset", "wait 1");
				Assert.Contains("Could not reset the password.", game.Screen());
				game.Run("call UIMessageBox.OnButonClose");
				Offline(true);
				try { game.Run("call UIMessageBoxController.ShowResetPassword", "set UIResetPasswordMessageBox.emailText fred@example.com", "call UIResetPasswordMessageBox.OnReset"); }
				finally { Offline(false); }
				Assert.Contains("No internet connection.", game.Screen());
			}
		}

		[Fact]
		public void TheAccountChangesItsEmailUnlessTakenAndLogOutSavesThenWipesTheProfile()
		{
			using (Session game = new Session())
			{
				game.Static(Parse, "AddUser", "gina", "pw", "gina@example.com", new object[0]);
				SignUp(game, "hank", "pw", "pw", "hank@example.com");
				game.Run("call UIMessageBox.OnButonClose", "call UITabMainMenu.OnUserAccountPressed");
				string screen = game.Screen();
				Assert.Contains("[userAccount] hank", screen);
				Assert.Contains("[userAccount] hank@example.com", screen);
				game.Run("set UIUserAccountMessageBox.userEmail gina@example.com", "call UIUserAccountMessageBox.OnUpdateEmail", "wait 1");
				Assert.Contains("Could not update the account.", game.Screen());
				game.Run("call UIMessageBox.OnButonClose", "call UITabMainMenu.OnUserAccountPressed", "set UIUserAccountMessageBox.userEmail h2@example.com", "call UIUserAccountMessageBox.OnUpdateEmail", "wait 1");
				Assert.Contains("The account is updated.", game.Screen());
				string id = (string)game.Static(Parse, "UserId", "hank");
				Assert.Equal("h2@example.com", game.Static(Parse, "Field", "_User", id, "email"));
				// The nickname changed locally must reach the cloud on logout. The local profile
				// then falls back to the default name, and logging in again restores it.
				game.Run("call UIMessageBox.OnButonClose", "call UITabMainMenu.OnOpenCharacter", "set UITabProfile.nickName Hankster", "call UIPanelController.OpenMainMenu",
					"call UITabMainMenu.OnUserAccountPressed", "call UIUserAccountMessageBox.OnLogout", "wait 1");
				Assert.Equal("Hankster", game.Static(Parse, "Field", "_User", id, "nickname"));
				Assert.Equal("Player", game.Pref("HeroName"));
				Assert.Null(game.Static("Parse.ParseUser", "CurrentUser"));
				LogIn(game, "hank", "pw");
				Assert.Equal("Hankster", game.Pref("HeroName"));
			}
		}

		/// <summary>A field of a user's row in the server's data file.</summary>
		static string UserField(string dataFile, string username, string key)
		{
			foreach (LitJson.JsonData row in LitJson.JsonMapper.ToObject(System.IO.File.ReadAllText(dataFile))["_User"])
				if ((string)row["username"] == username) return row[key].ToString();
			return null;
		}

		[Fact]
		public void TheMenuSavesOnItsTimerButNotWhileAnAccountDialogIsOpen()
		{
			using (Session game = new Session())
			{
				SignUp(game, "ivan", "pw", "pw", "");
				game.Run("call UIMessageBox.OnButonClose", "call UITabMainMenu.OnOpenCharacter", "set UITabProfile.nickName Ivo", "call UIPanelController.OpenMainMenu");
				// The last save was just now: the game waits an hour (of the machine's clock) before the next.
				game.Static("CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs", "SetString", "SaveGameTime", DateTime.Now.AddHours(-2).ToString());
				// While the account dialog stays open, no upload happens even after the long wait.
				// Once the dialog is closed, a shorter wait is enough for the timer to save.
				game.Run("call UITabMainMenu.OnUserAccountPressed", "wait 601");
				Assert.Equal("Player", UserField(game.ParseFile, "ivan", "nickname"));
				game.Run("call UIMessageBox.OnButonClose", "wait 61");
				Assert.Equal("Ivo", UserField(game.ParseFile, "ivan", "nickname"));
			}
		}

		[Fact]
		public void TheNextStartUploadsTheProfileOnceTheLastSaveIsAnHourOld()
		{
			Session game;
			using (game = new Session())
			{
				SignUp(game, "ivan", "pw", "pw", "");
				game.Run("call UIMessageBox.OnButonClose", "call UITabMainMenu.OnOpenCharacter", "set UITabProfile.nickName Ivo", "call UIPanelController.OpenMainMenu");
			}
			// This start falls within the hour after the last save, so the nickname must not be
			// uploaded yet.
			using (new Session(game.PrefsFile, parseFile: game.ParseFile)) { }
			Assert.Equal("Player", UserField(game.ParseFile, "ivan", "nickname"));
			// Ages the last save by two hours so the next start passes the hour gate and uploads.
			Session.EditPrefs(game.PrefsFile, "SaveGameTime", DateTime.Now.AddHours(-2).ToString());
			using (new Session(game.PrefsFile, parseFile: game.ParseFile)) { }
			Assert.Equal("Ivo", UserField(game.ParseFile, "ivan", "nickname"));
		}

		[Fact]
		public void TheRatingListsTheUsersOfTheTagWithThePlayersOwnRow()
		{
			using (Session game = new Session())
			{
				// Mia has the other tag and the most experience, so her absence shows the list is
				// filtered by tag. The new user gets tag1 and the lowest experience, which puts
				// the player third.
				game.Static(Parse, "AddUser", "kim", "pw", null, new object[] { "highscoreTag", "tag1", "nickname", "Kim", "exp", 900, "kills", 3, "deaths", 1, "realkills", 2 });
				game.Static(Parse, "AddUser", "lev", "pw", null, new object[] { "highscoreTag", "tag1", "nickname", "Lev", "exp", 100, "kills", 9, "deaths", 3, "realkills", 0 });
				game.Static(Parse, "AddUser", "mia", "pw", null, new object[] { "highscoreTag", "tag2", "nickname", "Mia", "exp", 5000 });
				SignUp(game, "nora", "pw", "pw", "");
				game.Run("call UIMessageBox.OnButonClose", "call UITabMainMenu.OpenRating", "wait 1");
				string exp = game.Screen();
				Assert.DoesNotContain("Mia", exp);
				Assert.Contains("[rating] 1. Kim", exp);
				Assert.Contains("[rating] 2. Lev", exp);
				Assert.Contains("[rating] 3. Player", exp);
				Assert.Contains("[rating] Your position: 3", exp);
				// The kills button shows the kills list, the experience button the experience list.
				Assert.Contains("[rating] 1. Lev", game.Run("call UITop.OnOpenTopKills", "show"));
				Assert.Contains("[rating] 1. Kim", game.Run("call UITop.OnOpenTopExp", "show"));
			}
		}

		[Fact]
		public void ServerSettingsAboveTheBuildsVersionForceAnUpdateThatEscapeDoesNotClose()
		{
			foreach (bool newer in new[] { true, false })
			{
				string prefs = Session.Prefs("HeroCreated", "1", "HeroInventory", "1-1-all&150-2-all", "GSUpdateTime", DateTime.Now.AddDays(-2).ToString());
				string data = Session.Data(newer ? "{'ServerSettings': [{'androidForceUpdate': true, 'androidGameVersion': 70}]}" : "{}");
				// The first start reads the server settings into the prefs. The second start shows
				// the update box from them only when the server's version is the newer one.
				using (Session game = new Session(prefs, 12, data)) { Assert.Equal(newer ? "70" : "63", game.Pref("HeroServerGameVersion")); }
				using (Session again = new Session(prefs, parseFile: data))
				{
					if (!newer) { Assert.DoesNotContain("[forceAppUpdate]", again.Screen()); continue; }
					Assert.Contains("[forceAppUpdate] A new version is out.", again.Screen());
					// A full press and release of Escape must leave the update box in place.
					again.Run("key Escape down", "key Escape up");
					Assert.Contains("[forceAppUpdate]", again.Screen());
				}
			}
		}

		[Fact]
		public void ADeviceInTheUserListIsBlockedFromOnlineRooms()
		{
			string data = Session.Data("{'UserList': [{'userDeviceId': 'listed-device'}]}");
			foreach (string device in new[] { "listed-device", "other-device" })
			{
				// The stub's deviceUniqueIdentifier reads this variable. Clearing it in finally
				// sends other tests back to the machine-name fallback.
				Environment.SetEnvironmentVariable("GAME_DEVICE_ID", device);
				try
				{
					using (Session game = new Session(parseFile: data))
					{
						SignUp(game, device, "pw", "pw", "");
						game.Run("call UIMessageBox.OnButonClose", "call UITabMainMenu.OnOpenMultiplayer", "wait 2");
						// Only the listed device is marked blocked, and only that device fails to
						// create a room.
						Assert.Equal(device == "listed-device" ? "10" : "0", game.Pref("HeroBlocked"));
						game.Run("call NetworkController.CreateRoom", "wait 1");
						Assert.Equal(device == "listed-device", game.Static("PhotonNetwork", "room") == null);
					}
				}
				finally { Environment.SetEnvironmentVariable("GAME_DEVICE_ID", null); }
			}
		}
	}
}
