using System;
using System.Collections;
using Xunit;

namespace Tests
{
	/// <summary>Battles against bots in the arena, from the menu's free play.</summary>
	public class BattleTests
	{
		/// <summary>Single player, free-play tab, game mode and bot count, Start; the fighters have spawned.</summary>
		internal static Session FreePlay(int bots = 1, int mode = 0, string prefs = null, bool keyboard = false)
		{
			Session game = new Session(prefs);
			if (keyboard) Session.Set(game.Find("GameController"), "isMobile", false);
			game.Run("call UITabMainMenu.OnOpenSingleplayer", "call UITabSingleplayer.OnOpenFreeplayTab", "set UITabSingleplayer.gameModeDropdown " + mode,
				"set UITabSingleplayer.maxBotsDropdown " + (bots - 1), "call UITabSingleplayer.OnFreeplayStart", "wait " + (6 + 2 * bots));
			return game;
		}

		internal static object Human(Session game) { return Session.Call(game.Find("LevelController"), "GetCurrentPlayer"); }

		internal static object Bot(Session game, int i = 0)
		{
			int n = 0;
			foreach (object p in game.FindAll("MonoPlayer"))
				if ((bool)Session.Call(p, "IsAI") && n++ == i) return p;
			return null;
		}

		internal static float[] Position(object fighter) { return Session.Xyz(Session.Get(Session.Get(fighter, "transform"), "position")); }
		internal static int Health(object fighter) { return (int)Session.Call(fighter, "GetHealth"); }
		internal static object Stats(object fighter) { return Session.Call(fighter, "GetStats"); }

		/// <summary>Stops a bot's brain and puts it in front of the human, facing it, at that distance.</summary>
		internal static void Stand(Session game, object bot, float distance)
		{
			Session.Call(Session.Call(bot, "GetPlayerController"), "EnableAi", false);
			object human = Human(game);
			float[] h = Position(human);
			object forward = Session.Get(Session.Get(human, "transform"), "forward");
			float[] f = Session.Xyz(forward);
			Session.Set(Session.Get(bot, "transform"), "position", game.Vec(h[0] + f[0] * distance, 0, h[2] + f[2] * distance));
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
				Session.Call(Session.Call(Bot(game), "GetPlayerController"), "EnableAi", false);
				object human = Human(game);
				float[] start = Position(human);
				// The joystick's top: forward.
				game.Run("touch 150 200 down", "wait 1");
				float[] moved = Position(human);
				Assert.True(Math.Abs(moved[0] - start[0]) + Math.Abs(moved[2] - start[2]) > 2);
				game.Run("touch 150 200 up", "touch 1150 150 down");
				Assert.Equal(1, Session.Call(Session.Call(human, "GetAnimator"), "GetInteger", "Action"));
				game.Run("touch 1150 150 up", "wait 1", "touch 1000 150 down");
				Assert.True((bool)Session.Call(human, "IsShieldOn"));
				game.Run("touch 1000 150 up", "wait 1", "touch 150 100 down", "touch 150 100 up", "touch 150 100 down");
				Assert.True((bool)Session.Call(human, "IsDodgeAnimationPlaying"));
			}
		}

		[Fact]
		public void TheKeyboardMovesAttacksBlocksAndDodges()
		{
			using (Session game = FreePlay(keyboard: true))
			{
				Session.Call(Session.Call(Bot(game), "GetPlayerController"), "EnableAi", false);
				object human = Human(game);
				Assert.Equal("MonoKeyboardController", Session.Call(human, "GetPlayerController").GetType().Name);
				float[] start = Position(human);
				game.Run("key W down", "wait 1", "key W up");
				float[] moved = Position(human);
				Assert.True(Math.Abs(moved[0] - start[0]) + Math.Abs(moved[2] - start[2]) > 2);
				game.Run("key Space down");
				Assert.Equal(1, Session.Call(Session.Call(human, "GetAnimator"), "GetInteger", "Action"));
				game.Run("key Space up", "wait 1", "key LeftControl down");
				Assert.True((bool)Session.Call(human, "IsShieldOn"));
				game.Run("key LeftControl up", "wait 1", "key E down");
				Assert.True((bool)Session.Call(human, "IsDodgeAnimationPlaying"));
			}
		}
	}
}
