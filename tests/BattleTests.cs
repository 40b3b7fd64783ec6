using System;
using System.Collections;
using Xunit;

namespace Tests
{
	/// <summary>Battles against bots in the arena, from the menu's free play.</summary>
	public class BattleTests
	{
		/// <summary>Single player, free-play tab, game mode and bot count, Start; the fighters have spawned.</summary>
		internal static Session FreePlay(int bots = 1, int mode = 0, string prefs = null, bool keyboard = false, Action<Session> before = null)
		{
			// The variable is set only while the session is constructed and is cleared in the
			// finally block even if the constructor throws, so later sessions in the process start
			// without it.
			Environment.SetEnvironmentVariable("GAME_DESKTOP", keyboard ? "1" : null);
			Session game;
			try { game = new Session(prefs); }
			finally { Environment.SetEnvironmentVariable("GAME_DESKTOP", null); }
			// The hook runs after the session exists but before any menu step, so it can change
			// the profile that free play then reads.
			if (before != null) before(game);
			// The bot dropdown is zero-based, so one bot is index 0. The wait grows with the bot
			// count: 1 bot gives 11, 3 bots give 15.
			game.Run("call UITabMainMenu.OnOpenSingleplayer", "call UITabSingleplayer.OnOpenFreeplayTab", "set UITabSingleplayer.gameModeDropdown " + mode,
				"set UITabSingleplayer.maxBotsDropdown " + (bots - 1), "call UITabSingleplayer.OnFreeplayStart", "wait " + (9 + 2 * bots));
			return game;
		}

		/// <summary>A blow from the player to a fighter's back, where no shield covers it.</summary>
		internal static void Behind(Session game, object victim, int damage)
		{
			object human = Human(game);
			// The blow travels in the direction the victim faces.
			object back = Session.Get(Session.Get(victim, "transform"), "forward");
			// The player's view id names the attacker, so a kill made here counts as the player's.
			Session.Call(victim, "TakeDamage", damage, back, game.Vec(0, 0, 0), game.Vec(0, 0, 0), false, false, 1, (int)Session.Get(Session.Call(human, "GetPhotonView"), "viewID"));
		}

		internal static object Human(Session game) { return Session.Call(game.Find("LevelController"), "GetCurrentPlayer"); }

		/// <summary>
		/// Returns the i-th fighter whose IsAI is true, in FindAll order. Returns null when there
		/// are fewer than i + 1 bots.
		/// </summary>
		internal static object Bot(Session game, int i = 0)
		{
			// n counts only bots, so the human's place in the list doesn't shift the index.
			int n = 0;
			foreach (object p in game.FindAll("MonoPlayer"))
				if ((bool)Session.Call(p, "IsAI") && n++ == i) return p;
			return null;
		}

		internal static float[] Position(object fighter) { return Session.Xyz(Session.Get(Session.Get(fighter, "transform"), "position")); }
		internal static float[] Forward(object fighter) { return Session.Xyz(Session.Get(Session.Get(fighter, "transform"), "forward")); }
		/// <summary>How far apart two points or directions are on the ground plane.</summary>
		static float Apart(float[] a, float[] b) { return Math.Abs(a[0] - b[0]) + Math.Abs(a[2] - b[2]); }
		internal static void StopBrain(object bot) { Session.Call(Session.Call(bot, "GetPlayerController"), "EnableAi", false); }
		internal static int Health(object fighter) { return (int)Session.Call(fighter, "GetHealth"); }
		internal static object Stats(object fighter) { return Session.Call(fighter, "GetStats"); }

		/// <summary>Stops a bot's brain and puts it in front of the human, facing it, at that distance.</summary>
		internal static void Stand(Session game, object bot, float distance)
		{
			// The brain is stopped before the bot is moved, so its AI does not walk it away from
			// the placed spot.
			StopBrain(bot);
			object human = Human(game);
			float[] h = Position(human), f = Forward(human);
			// Height is forced to 0. A human at (2,0,3) facing (0,0,1) with distance 1.3 puts the
			// bot at (2,0,4.3).
			Session.Set(Session.Get(bot, "transform"), "position", game.Vec(h[0] + f[0] * distance, 0, h[2] + f[2] * distance));
			// The reversed forward makes the bot face the human.
			Session.Set(Session.Get(bot, "transform"), "forward", game.Vec(-f[0], 0, -f[2]));
		}

		[Fact]
		public void FreePlayLoadsTheArenaAndSpawnsThePlayerAndTheBotsWithTheirItems()
		{
			using (Session game = FreePlay(bots: 2))
			{
				object human = Human(game);
				Assert.True((bool)Session.Call(human, "IsSpawned"));
				Assert.Equal(1, Session.Call(human, "GetCurrentWeaponId"));
				Assert.Equal(150, Session.Call(human, "GetCurrentShieldId"));
				// The human plus the two bots.
				Assert.Equal(3, game.FindAll("MonoPlayer").Count);
				for (int i = 0; i < 2; i++)
				{
					object bot = Bot(game, i);
					Assert.True((bool)Session.Call(bot, "IsSpawned"));
					Assert.True((int)Session.Call(bot, "GetCurrentWeaponId") > 0);
				}
				Assert.Contains("[Canvas] Health", game.Screen());
			}
		}

		[Fact]
		public void TouchMovesTurnsAttacksBlocksAndDodges()
		{
			using (Session game = FreePlay())
			{
				StopBrain(Bot(game));
				object human = Human(game);
				float[] start = Position(human);
				// The joystick's top: forward.
				game.Run("touch 150 200 down", "wait 1");
				float[] moved = Position(human);
				Assert.True(Apart(moved, start) > 2);
				// A drag elsewhere on the screen turns the player.
				float[] facing = Forward(human);
				game.Run("touch 150 200 up", "touch 700 300 down", "touch 760 300 move", "touch 760 300 up");
				float[] turned = Forward(human);
				Assert.True(Apart(turned, facing) > 0.1f);
				game.Run("touch 1150 150 down");
				Assert.Equal(1, Session.Call(Session.Call(human, "GetAnimator"), "GetInteger", "Action"));
				game.Run("touch 1150 150 up", "wait 1", "touch 1000 150 down");
				Assert.True((bool)Session.Call(human, "IsShieldOn"));
				// A dodge needs a second press in the same place right after a tap.
				game.Run("touch 1000 150 up", "wait 1", "touch 150 100 down", "touch 150 100 up", "touch 150 100 down");
				Assert.True((bool)Session.Call(human, "IsDodgeAnimationPlaying"));
				// The joystick's finger lifts while another finger's box is open: once the box is closed, a drag
				// elsewhere turns the player and does not walk.
				game.Run("touch 150 100 up", "wait 1", "touch 150 200 down", "wait 0.5", "call UIMessageBoxController.ShowBattleInventory", "touch 150 200 up",
					"call UIMessageBox.OnButonClose");
				float[] still = Position(human);
				game.Run("touch 700 300 down", "wait 1", "touch 700 300 up");
				// A move below 0.5 means the finger lifted while the box was open left no walk
				// behind.
				Assert.True(Apart(Position(human), still) < 0.5f);
			}
		}

		[Fact]
		public void TheKeyboardMovesAttacksBlocksAndDodges()
		{
			using (Session game = FreePlay(keyboard: true))
			{
				StopBrain(Bot(game));
				object human = Human(game);
				// This controller appears only because the keyboard variable was set while the
				// session was built.
				Assert.Equal("MonoKeyboardController", Session.Call(human, "GetPlayerController").GetType().Name);
				float[] start = Position(human);
				game.Run("key W down", "wait 1", "key W up");
				float[] moved = Position(human);
				Assert.True(Apart(moved, start) > 2);
				// Moving sideways turns the player that way.
				float[] facing = Forward(human);
				game.Run("key A down", "wait 0.5", "key A up");
				float[] turned = Forward(human);
				Assert.True(Apart(turned, facing) > 0.5f);
				game.Run("key Space down");
				Assert.Equal(1, Session.Call(Session.Call(human, "GetAnimator"), "GetInteger", "Action"));
				game.Run("key Space up", "wait 1", "key LeftControl down");
				Assert.True((bool)Session.Call(human, "IsShieldOn"));
				game.Run("key LeftControl up", "wait 1", "key E down");
				Assert.True((bool)Session.Call(human, "IsDodgeAnimationPlaying"));
				// The touch screen's buttons: I the battle inventory, K the scoreboard, M the battle menu.
				game.Run("key E up", "wait 1", "key I down", "key I up");
				Assert.NotNull(game.Find("UIBattleInventoryMessageBox"));
				game.Run("call UIMessageBox.OnButonClose", "key K down", "key K up");
				Assert.Contains("[Canvas] > 1. Player", game.Screen());
				game.Run("key M down", "key M up");
				Assert.Contains("[battleExitToMenu] Battle menu", game.Screen());
				game.Run("call LevelController.OnExitToMainMenu", "wait 3");
				Assert.Equal("MainMenu", game.Static("UnityEngine.Application", "loadedLevelName"));
			}
		}

		static int Defense(Session game, object fighter)
		{
			object gc = game.Find("GameController");
			// Going through ToString and parse reads the value whatever type the call returns.
			// Defense is the skin's start defense plus the helmet's own, added only for a helmet
			// id above 0.
			int defense = int.Parse(Session.Call(gc, "GetStartDefenseForSkin", Session.Call(fighter, "GetSkin")).ToString());
			int helmet = (int)Session.Call(fighter, "GetCurrentHelmetId");
			if (helmet > 0) defense += int.Parse(Session.Get(Session.Call(gc, "GetUserItemDataById", helmet), "defense").ToString());
			return defense;
		}

		[Fact]
		public void AHitInReachTakesTheDamageLessDefenceAShieldOrADodgeStopsItAndDeathsAreCounted()
		{
			using (Session game = FreePlay())
			{
				object human = Human(game), bot = Bot(game);
				// At 1.3 the bot stands inside the player's reach, facing the player.
				Stand(game, bot, 1.3f);
				int before = Health(bot);
				game.Run("touch 1150 150 down", "wait 0.5", "touch 1150 150 up", "wait 0.5");
				// The swing does 10 less defense, but never less than 1. Defense 3 takes 7;
				// defense 12 still takes 1.
				Assert.Equal(before - Math.Max(1, 10 - Defense(game, bot)), Health(bot));

				// A raised shield facing the blow takes it; the shield loses the damage.
				int botView = (int)Session.Get(Session.Call(bot, "GetPhotonView"), "viewID");
				object zero = game.Vec(0, 0, 0);
				float[] h = Position(human), b = Position(bot);
				// This is the unit direction from the bot to the human, the side the human faces,
				// so a raised shield meets it.
				object towardHuman = Session.Call(game.Vec(h[0] - b[0], 0, h[2] - b[2]), "get_normalized");
				// The bot's view id names the attacker of these blows.
				Action<int> blow = damage => Session.Call(human, "TakeDamage", damage, towardHuman, zero, zero, false, false, 50, botView);
				// The shield is held from here until the release below, across both blows.
				game.Run("touch 1000 150 down");
				int health = Health(human), shield = (int)Session.Call(human, "GetShieldHealth");
				blow(20);
				Assert.Equal(health, Health(human));
				Assert.Equal(shield - 20, (int)Session.Call(human, "GetShieldHealth"));
				// Enough to break it: the rest reaches no one, and the shield is gone.
				blow(200);
				Assert.False((bool)Session.Call(human, "IsShieldArmed"));
				Assert.Equal(health, Health(human));
				// With the shield released, only the dodge stands between the player and the next
				// blow.
				game.Run("touch 1000 150 up", "wait 1", "touch 150 100 down", "touch 150 100 up", "touch 150 100 down");
				blow(20);
				Assert.Equal(health, Health(human));
				game.Run("touch 150 100 up", "wait 1");

				// The bot at its last health points dies from the next blow: the kill is the player's.
				Session.Set(bot, "health", game.Static("CodeStage.AntiCheat.ObscuredTypes.ObscuredInt", "op_Implicit", 1));
				Stand(game, bot, 1.3f);
				game.Run("touch 1150 150 down", "wait 0.5", "touch 1150 150 up", "wait 0.5");
				Assert.True((bool)Session.Call(bot, "IsDead"));
				Assert.Equal(1, Session.Get(Stats(human), "kills"));
				Assert.Equal("1", game.Pref("HeroKills"));
				Assert.Equal("2", game.Pref("HeroExp"));
				Assert.Contains("Player > ", game.Screen());
				// Six seconds cover the bot's respawn.
				game.Run("wait 6");
				Assert.False((bool)Session.Call(bot, "IsDead"));

				// The player killed in turn comes back after the respawn time.
				blow(500);
				Assert.True((bool)Session.Call(human, "IsDead"));
				Assert.Equal("1", game.Pref("HeroDeaths"));
				// Four seconds cover the player's respawn.
				game.Run("wait 4");
				Assert.False((bool)Session.Call(human, "IsDead"));
				Assert.Equal(Session.Call(human, "GetStartHealth"), Health(human));
			}
		}

		[Fact]
		public void BotsFindApproachAndFightThePlayerAndEachOther()
		{
			using (Session game = FreePlay(bots: 2))
			{
				object human = Human(game);
				int start = Health(human);
				game.Run("wait 40");
				int botDamage = 0;
				// Each death adds 100, so a bot that died and came back at full health still
				// counts. A bot at 70 of 100 with one death adds 130.
				for (int i = 0; i < 2; i++) botDamage += (int)Session.Call(Bot(game, i), "GetStartHealth") - Health(Bot(game, i)) + 100 * (int)Session.Get(Stats(Bot(game, i)), "deaths");
				// Either the player lost health or died and respawned.
				Assert.True(Health(human) < start || (int)Session.Get(Stats(human), "deaths") > 0);
				Assert.True(botDamage > 0);
			}
		}

		[Fact]
		public void AgainstBotsTheBotsStrikeAndKillThePlayer()
		{
			using (Session game = FreePlay(bots: 3, mode: 2))
			{
				game.Run("wait 60");
				Assert.True((int)Session.Get(Stats(Human(game)), "deaths") > 0);
			}
		}

		[Fact]
		public void AWornHelmetLowersABlowByItsDefenceAndBotsWearHelmets()
		{
			// Each inventory entry is id-slot-end. Item 207 sits in cell 3.
			string prefs = Session.Prefs("HeroCreated", "1", "HeroExp", "5000", "HeroInventory", "1-1-all&150-2-all&207-3-all");
			using (Session game = FreePlay(prefs: prefs))
			{
				object human = Human(game), bot = Bot(game);
				StopBrain(bot);
				Assert.Equal(207, Session.Call(human, "GetCurrentHelmetId"));
				Assert.True((int)Session.Call(bot, "GetCurrentHelmetId") > 0);
				Session.Set(human, "health", game.Static("CodeStage.AntiCheat.ObscuredTypes.ObscuredInt", "op_Implicit", 100));
				// The blow comes along the human's own forward, the same direction Behind uses.
				Session.Call(human, "TakeDamage", 24, Session.Get(Session.Get(human, "transform"), "forward"), game.Vec(0, 0, 0), game.Vec(0, 0, 0), false, false, 1,
					(int)Session.Get(Session.Call(bot, "GetPhotonView"), "viewID"));
				// With defense 9 the blow of 24 takes 15, leaving 85.
				Assert.Equal(100 - (24 - Defense(game, human)), Health(human));
				Assert.True(Defense(game, human) >= 9);
			}
		}

		[Fact]
		public void CoinsArePlacedDroppedOnDeathAndPickedUp()
		{
			using (Session game = FreePlay())
			{
				IList coins = game.FindAll("MoneyDropped");
				Assert.Equal(4 + 2, coins.Count);
				object human = Human(game), bot = Bot(game);
				// At 4 apart, the player does not stand on the bot's spot until moved there below.
				Stand(game, bot, 4f);
				// The position is read before the kill, since the coin is picked up at this spot.
				float[] b = Position(bot);
				Behind(game, bot, 500);
				int dropped = 0;
				// Only coins not disabled count; right after the kill exactly one is active.
				foreach (object coin in game.FindAll("MoneyDropped")) if (!(bool)Session.Call(coin, "IsDisabled")) dropped++;
				Assert.Equal(1, dropped);
				int coinsBefore = game.Coins;
				game.Run("wait 2.5");
				Session.Set(Session.Get(human, "transform"), "position", game.Vec(b[0], 0, b[2]));
				game.Run("wait 0.5");
				Assert.Equal(1, Session.Get(Stats(human), "money"));
				Assert.Equal(coinsBefore + 1, game.Coins);
			}
		}

		[Fact]
		public void TheBattleInventorySwitchesBySlotAndAPotionRestoresHealth()
		{
			string prefs = Session.Prefs("HeroCreated", "1", "HeroInventory", "1-1-all&150-2-all&300-3-all");
			using (Session game = FreePlay(prefs: prefs))
			{
				object human = Human(game);
				StopBrain(Bot(game));
				game.Run("touch 1150 350 down", "touch 1150 350 up");
				Assert.NotNull(game.Find("UIBattleInventoryMessageBox"));
				// Cell 3 holds the potion, item 300.
				game.Run("call UIBattleInventoryMessageBox.SelectItem 3");
				Assert.Equal(300, Session.Call(human, "GetCurrentWeaponId"));
				Session.Set(human, "health", game.Static("CodeStage.AntiCheat.ObscuredTypes.ObscuredInt", "op_Implicit", 10));
				// With the potion in hand, the attack button drinks it: health goes from 10 to 50.
				game.Run("touch 1150 150 down", "wait 1", "touch 1150 150 up", "wait 0.5");
				Assert.Equal(50, Health(human));
				// The potion is spent; the sword is back in hand.
				Assert.Equal(1, Session.Call(human, "GetCurrentWeaponId"));
				Assert.False((bool)Session.Call(human, "IsCanSelectItemWithId", 300));
			}
		}

		[Fact]
		public void TheBattleMenuOpensWithTheBannerAndExitShowsTheMatchInTheProfile()
		{
			// The earlier self-kills are seeded so the test can check that the battle does not
			// reset them.
			string prefs = Session.Prefs("HeroCreated", "1", "HeroInventory", "1-1-all&150-2-all", "HeroSelfKills", "2");
			using (Session game = FreePlay(prefs: prefs))
			{
				object bot = Bot(game);
				Behind(game, bot, 500);
				// Run returns the log of these steps, where the ad calls are written.
				string log = game.Run("touch 1200 650 down", "touch 1200 650 up");
				Assert.Contains("Ads: banner shown", log);
				Assert.Contains("[battleExitToMenu] Battle menu", game.Screen());
				log = game.Run("call UIMessageBox.OnButonClose");
				Assert.Contains("Ads: banner hidden", log);
				game.Run("touch 1200 650 down", "touch 1200 650 up", "call LevelController.OnExitToMainMenu", "wait 3", "call UITabMainMenu.OnOpenCharacter");
				// One kill gives 2 experience, the same as HeroExp after a kill.
				Assert.Contains("[profile] Experience: 2/200", game.Screen());
				Assert.Equal("1", game.Pref("HeroKills"));
				// The self-kills of earlier starts are kept.
				Assert.Equal("2", game.Pref("HeroSelfKills"));
			}
		}

		[Fact]
		public void TheScoreboardListsTheFightersWithTheirKills()
		{
			using (Session game = FreePlay(bots: 2))
			{
				object bot = Bot(game), other = Bot(game, 1);
				StopBrain(bot);
				StopBrain(other);
				// The player kills the first bot, which leaves it with no kills and one death,
				// third on the board.
				Behind(game, bot, 500);
				string screen = game.Run("touch 640 650 down", "touch 640 650 up", "show");
				// Sorted by kills: the player's kill puts the player first.
				Assert.Contains("[Canvas] > 1. Player", screen);
				// Only the player's row carries the "> " mark; others get a space.
				Assert.Contains("[Canvas]  3. " + Session.Call(bot, "GetName"), screen);
				// The other bot kills the player: of equal kills, the one with fewer deaths is ahead.
				object human = Human(game);
				// The other bot's view id credits it with the player's death.
				Session.Call(human, "TakeDamage", 500, Session.Get(Session.Get(human, "transform"), "forward"), game.Vec(0, 0, 0), game.Vec(0, 0, 0), false, false, 1,
					(int)Session.Get(Session.Call(other, "GetPhotonView"), "viewID"));
				screen = game.Run("wait 1", "show");
				Assert.Contains("[Canvas]  1. " + Session.Call(other, "GetName"), screen);
				Assert.Contains("[Canvas] > 2. Player", screen);
			}
		}

		[Fact]
		public void TheFighterIsNamedAfterTheProfilesCurrentNick()
		{
			// The nick is set before signing up and logging out, yet the fighter is named
			// "Player".
			using (Session game = FreePlay(before: g =>
			{
				g.Run("call UITabMainMenu.OnOpenCharacter", "set UITabProfile.nickName Alfa", "call UIPanelController.OpenMainMenu");
				AccountTests.SignUp(g, "ann", "pw", "pw", "");
				g.Run("call UIMessageBox.OnButonClose", "call UITabMainMenu.OnUserAccountPressed", "call UIUserAccountMessageBox.OnLogout", "wait 1");
			}))
			{
				Assert.Equal("Player", Session.Call(Human(game), "GetName"));
			}
		}

		[Fact]
		public void InTeamDeathmatchThePlayerPicksATeamAndTheBotsTakeTheirs()
		{
			using (Session game = FreePlay(bots: 2, mode: 1))
			{
				object human = Human(game);
				Assert.Equal("NONE", Session.Get(Stats(human), "team").ToString());
				Assert.Contains("[Canvas] Red team", game.Screen());
				// The player waits for the choice of a team before spawning.
				Assert.False((bool)Session.Call(human, "IsSpawned"));
				// Choosing a team clears the team prompt; spawning follows a second later.
				game.Run("call LevelController.OnSelectBlueTeam");
				Assert.Equal("BLUE", Session.Get(Stats(human), "team").ToString());
				Assert.DoesNotContain("[Canvas] Red team", game.Screen());
				game.Run("wait 1");
				Assert.True((bool)Session.Call(human, "IsSpawned"));
				for (int i = 0; i < 2; i++) Assert.NotEqual("NONE", Session.Get(Stats(Bot(game, i)), "team").ToString());
			}
		}

		[Fact]
		public void AnInterstitialShowsEveryBannerRateLevelLoadAndTheLoadGoesOn()
		{
			// The banner count of 1 with a rate of 2 makes this load the one that shows the
			// interstitial; the count is then reset to 0.
			string prefs = Session.Prefs("HeroCreated", "1", "HeroDefaults", "1", "HeroInventory", "1-1-all&150-2-all", "HeroBannerRate", "2", "HeroBannerCount", "1");
			using (Session game = FreePlay(prefs: prefs))
			{
				Assert.Contains("Ads: interstitial shown and closed", game.Log);
				Assert.NotNull(game.Find("LevelController"));
				Assert.Equal("0", game.Pref("HeroBannerCount"));
			}
		}
	}
}
