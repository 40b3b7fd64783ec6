using System;
using Xunit;

namespace Tests
{
	/// <summary>Single player: quests and training, from the menu's quest list and the multiplayer panel.</summary>
	public class QuestTests
	{
		/// <summary>A deadly blow from the player (a bot is stopped first, so that it does not dodge it).</summary>
		static void Kill(Session game, object victim)
		{
			// Only bots are stopped. A human victim, as in the failed quest, is hit at once.
			if ((bool)Session.Call(victim, "IsAI"))
			{
				BattleTests.StopBrain(victim);
				game.Run("wait 1");
			}
			BattleTests.Behind(game, victim, 500);
		}

		[Fact]
		public void TheListShowsTheUnfinishedQuestsOfTheLowestLevelAndTheStartChecksRefuse()
		{
			// Columns: inventory, skin, finished quests ("0" for none), and the refusal message
			// expected.
			string[][] cases =
			{
				new[] { "1-100-all&150-2-all", "0", "0", "[outOfWeapon] No weapon" },
				new[] { "1-1-all&200-2-all&206-3-all", "0", "0", "Only one helmet can be worn." },
				new[] { "1-1-all&200-2-all", "7", "0", "This character cannot wear a helmet." },
				new[] { "1-1-all&150-2-all", "0", "1,2,3", "Your level is too low for this item." },
				new[] { "50-1-all&150-2-all", "0", "1,2,3,4", "This quest needs another kind of weapon." },
			};
			foreach (string[] c in cases)
			{
				// "0" becomes an empty quest list. Only the case with four finished quests gets
				// the experience of 300.
				string prefs = Session.Prefs("HeroCreated", "1", "HeroInventory", c[0], "HeroSkin", c[1], "HeroQuests", c[2] == "0" ? "" : c[2],
					"HeroExp", c[2] == "1,2,3,4" ? "300" : "0", "HeroSettings", "PlLevel-2");
				using (Session game = new Session(prefs))
				{
					string list = game.Run("call UITabMainMenu.OnOpenSingleplayer", "show");
					// The list is checked only with no quest finished: Hunter is under quests and
					// not under free play.
					if (c[2] == "0")
					{
						Assert.Contains("[singleplayer] Hunter", list);
						Assert.DoesNotContain("Brothers in arms", list);
						Assert.DoesNotContain("Hunter", game.Run("call UITabSingleplayer.OnOpenFreeplayTab", "show"));
						game.Run("call UITabSingleplayer.OnOpenQuestsTab");
					}
					game.Run("call UIQuestRow[0].OnQuestStart");
					Assert.Contains(c[3], game.Screen());
					// No LevelController means the refused quest never loaded a level.
					Assert.Null(game.Find("LevelController"));
				}
			}
		}

		[Fact]
		public void AQuestBringsItsBotsGroupByGroupAndItsGoalAddsTheAward()
		{
			using (Session game = new Session())
			{
				game.Run("call UITabMainMenu.OnOpenSingleplayer", "call UIQuestRow[1].OnQuestStart", "wait 12");
				Assert.True((bool)game.Static("PhotonNetwork", "offlineMode"));
				// The player and the first group of one bot. The second bot comes only after the
				// first dies.
				Assert.Equal(2, game.FindAll("MonoPlayer").Count);
				object first = BattleTests.Bot(game);
				Kill(game, first);
				game.Run("wait 10");
				object second = BattleTests.Bot(game);
				Assert.NotNull(second);
				Assert.NotSame(first, second);
				Assert.True((bool)Session.Call(second, "IsSpawned"));
				Kill(game, second);
				game.Run("wait 1");
				// The finished quest is recorded, so Hunter leaves the list and Treasure follows.
				Assert.Equal("2", game.Pref("HeroQuests"));
				// The award, and any coin picked up on the way.
				Assert.Equal(60 + 100 + (int)Session.Get(BattleTests.Stats(BattleTests.Human(game)), "money"), game.Coins);
				game.Run("call LevelController.OnExitToMainMenu", "wait 3", "call UITabMainMenu.OnOpenSingleplayer");
				string list = game.Screen();
				Assert.DoesNotContain("Hunter", list);
				Assert.Contains("[singleplayer] Treasure", list);
			}
		}

		[Fact]
		public void AFailedQuestShowsTheFailure()
		{
			// Nine quests are done, so a failure has to leave this list unchanged.
			string prefs = Session.Prefs("HeroCreated", "1", "HeroInventory", "1-1-all&150-2-all", "HeroExp", "30000", "HeroQuests", "1,2,3,4,5,6,7,8,9",
				"HeroSettings", "PlLevel-5");
			using (Session game = new Session(prefs))
			{
				game.Run("call UITabMainMenu.OnOpenSingleplayer", "call UIQuestRow[0].OnQuestStart", "wait 12");
				Kill(game, BattleTests.Human(game));
				game.Run("wait 1");
				Assert.Contains("[Canvas] Quest failed", game.Screen());
				Assert.Equal("1,2,3,4,5,6,7,8,9", game.Pref("HeroQuests"));
			}
		}

		/// <summary>Each task shows in the training dialog; its button starts it, and doing it brings the next.</summary>
		static void Training(Session game)
		{
			// Each task dialog is hidden before the input that does the task. The waits give the
			// next task time to show.
			game.Run("wait 12");
			Assert.Contains("[traning] Movement", game.Screen());
			game.Run("call LevelController.HideMessageBox", "touch 150 200 down", "wait 1", "touch 150 200 up", "touch 150 100 down", "wait 0.5", "touch 150 100 up", "wait 4");
			Assert.Contains("[traning] Dodge", game.Screen());
			game.Run("call LevelController.HideMessageBox", "touch 150 100 down", "touch 150 100 up", "touch 150 100 down", "touch 150 100 up", "wait 4");
			Assert.Contains("[traning] Inventory", game.Screen());
			game.Run("call LevelController.HideMessageBox", "touch 1150 350 down", "touch 1150 350 up", "call UIMessageBox.OnButonClose", "wait 2");
			Assert.Contains("[traning] Attack", game.Screen());
			game.Run("call LevelController.HideMessageBox", "touch 1150 150 down", "touch 1150 150 up", "wait 4");
			Assert.Contains("[traning] Combo", game.Screen());
			game.Run("call LevelController.HideMessageBox", "wait 1", "touch 100 150 down", "touch 100 150 up", "touch 1150 150 down", "touch 1150 150 up", "wait 4");
			Assert.Contains("[traning] Enemy", game.Screen());
			// The enemy bot of the last task is found only after this wait.
			game.Run("call LevelController.HideMessageBox", "wait 8");
			Kill(game, BattleTests.Bot(game));
			game.Run("wait 2");
			Assert.Contains("[traning] Well done", game.Screen());
			game.Run("call LevelController.HideMessageBox", "wait 1");
			Assert.True((bool)Session.Call(game.Find("LevelController"), "IsTraningFinished"));
		}

		[Fact]
		public void TheTrainingQuestTeachesTaskByTaskAndIsFinished()
		{
			using (Session game = new Session())
			{
				game.Run("call UITabMainMenu.OnOpenSingleplayer", "call UIQuestRow[0].OnQuestStart");
				Training(game);
				Assert.Equal("1", game.Pref("HeroQuests"));
				// The same starting 60 coins as in the quest test, with a training award of 50.
				Assert.Equal(60 + 50 + (int)Session.Get(BattleTests.Stats(BattleTests.Human(game)), "money"), game.Coins);
			}
		}

		[Fact]
		public void TheMultiplayerPanelStartsTheTrainingBehindTheIntegrityCheck()
		{
			using (Session game = new Session())
			{
				game.Static("Parse.ParseServer", "AddUser", "tom", "pw", null, new object[0]);
				game.Run("call UITabMainMenu.OnUserAccountPressed", "set UILoginMessageBox.loginField tom", "set UILoginMessageBox.passwordField pw", "call UILoginMessageBox.OnLogIn", "wait 1",
					"call UIMessageBox.OnButonClose", "call UITabMainMenu.OnOpenMultiplayer");
				Assert.Contains("[blocked]", game.Screen());
				// Training starts from the panel even though the blocked dialog stays in force.
				game.Run("call UIMessageBoxController.HideAll", "call UITabMultiplayer.OnStartTraning", "wait 12");
				Assert.Contains("[traning] Movement", game.Screen());
				Assert.Equal("True", Session.Get(game.Find("NetworkController"), "isTraning").ToString());
				Assert.Contains("Traning-1", game.Pref("HeroSettings"));
			}
		}
	}
}
