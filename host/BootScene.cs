// The boot scene (build index 0) and the two asset bundles, built in code.
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using static Host.Wiring;

namespace Host
{
	public static class BootScene
	{
		public const string Name = "Boot";
		/// <summary>
		/// Arenas[0] is the default arena. The scene names add "_1", so "SmallArena" loads as
		/// "SmallArena_1". Quests take these arenas in turn.
		/// </summary>
		public static readonly string[] Arenas = { "SmallArena", "Castle" };

		// id, category, level, price, duration (days), damage, defense, shield value, shield range, health up, extra
		static readonly object[][] items =
		{
			new object[] { 1, ITEM_CATEGORY.WEAPON, 1, 20, 0, 10, 0, 0, 0, 0, "" },
			new object[] { 2, ITEM_CATEGORY.WEAPON, 1, 40, 0, 12, 0, 0, 0, 0, "" },
			new object[] { 3, ITEM_CATEGORY.WEAPON, 2, 100, 0, 15, 0, 0, 0, 0, "" },
			new object[] { 4, ITEM_CATEGORY.WEAPON, 1, 30, 3, 14, 0, 0, 0, 0, "" },
			new object[] { 6, ITEM_CATEGORY.WEAPON, 4, 400, 0, 18, 0, 0, 0, 0, "poisoned" },
			new object[] { 50, ITEM_CATEGORY.WEAPON, 1, 50, 0, 13, 0, 0, 0, 0, "" },
			new object[] { 51, ITEM_CATEGORY.WEAPON, 2, 150, 0, 17, 0, 0, 0, 0, "" },
			new object[] { 52, ITEM_CATEGORY.WEAPON, 3, 300, 0, 21, 0, 0, 0, 0, "shieldDestroyer" },
			new object[] { 100, ITEM_CATEGORY.WEAPON, 2, 120, 0, 22, 0, 0, 0, 0, "" },
			new object[] { 101, ITEM_CATEGORY.WEAPON, 3, 250, 0, 26, 0, 0, 0, 0, "penetratingBlow" },
			new object[] { 102, ITEM_CATEGORY.WEAPON, 5, 600, 0, 32, 0, 0, 0, 0, "vampire" },
			new object[] { 150, ITEM_CATEGORY.SHIELD, 1, 20, 0, 0, 0, 50, 90, 0, "" },
			new object[] { 151, ITEM_CATEGORY.SHIELD, 1, 60, 0, 0, 0, 80, 100, 0, "wooden" },
			new object[] { 152, ITEM_CATEGORY.SHIELD, 3, 200, 0, 0, 0, 120, 110, 0, "" },
			new object[] { 153, ITEM_CATEGORY.SHIELD, 4, 350, 0, 0, 0, 160, 120, 0, "demon" },
			new object[] { 200, ITEM_CATEGORY.HELMET, 1, 40, 0, 0, 2, 0, 0, 0, "" },
			new object[] { 201, ITEM_CATEGORY.HELMET, 2, 90, 7, 0, 4, 0, 0, 0, "" },
			new object[] { 206, ITEM_CATEGORY.HELMET, 3, 150, 0, 0, 6, 0, 0, 0, "" },
			new object[] { 207, ITEM_CATEGORY.HELMET, 4, 300, 0, 0, 9, 0, 0, 0, "" },
			new object[] { 300, ITEM_CATEGORY.ITEM, 1, 15, 0, 0, 0, 0, 0, 40, "" },
			new object[] { 301, ITEM_CATEGORY.ITEM, 2, 40, 0, 0, 0, 0, 0, 80, "" },
			new object[] { 350, ITEM_CATEGORY.ITEM, 2, 100, 0, 0, 0, 0, 0, 0, "amulet" },
			new object[] { 351, ITEM_CATEGORY.ITEM, 3, 200, 0, 0, 0, 0, 0, 0, "ring" },
			new object[] { 500, ITEM_CATEGORY.VIP, 1, 500, 7, 0, 0, 0, 0, 0, "" },
			new object[] { 501, ITEM_CATEGORY.PURCHASE_NICK, 1, 100, 0, 0, 0, 0, 0, 0, "" },
			new object[] { 502, ITEM_CATEGORY.PURCHASE_CELL, 1, 100, 0, 0, 0, 0, 0, 0, "" },
			new object[] { 503, ITEM_CATEGORY.PURCHASE_ACTIVE_CELL, 1, 200, 0, 0, 0, 0, 0, 0, "" },
			new object[] { 504, ITEM_CATEGORY.PURCHASE_FIGHT_UP, 1, 50, 0, 0, 0, 0, 0, 0, "" },
			new object[] { 1000, ITEM_CATEGORY.WEAPON, 3, 300, 0, 16, 0, 0, 0, 0, "" },
		};

		public static void Build()
		{
			GameObject root = Obj("GameController");
			GameController gc = root.AddComponent<GameController>();
			gc.levelMenuName = "MainMenu";
			gc.defaultArenaName = Arenas[0];
			gc.levelsName = Array.ConvertAll(Arenas, a => a + "_1");
			// The build is mobile unless GAME_DESKTOP is exactly "1"; an unset variable means
			// mobile.
			gc.isMobile = Environment.GetEnvironmentVariable("GAME_DESKTOP") != "1";
			gc.isVK = false;
			gc.version = "63";
			gc.characterBundleVersion = "1";
			gc.itemsBundleVersion = "1";
			root.AddComponent<AchievementController>();
			root.AddComponent<AudioSource>();
			Fill(root.AddComponent<AudioController>(), "sndHelmet", 2);
			root.AddComponent<DoOnMainThread>();

			// This makes one UserItemPrefab per table row, in table order.
			foreach (object[] row in items) Item(root.transform, row);
			Obj("IconPreferences", root.transform).AddComponent<IconPreferences>();
			Obj("AdsBanner", root.transform).AddComponent<GoogleAdsBanner>();
			Obj("AdsInterstitial", root.transform).AddComponent<GoogleAdsInterstitialBanner>();
			Arena[] arenas = new Arena[Arenas.Length];
			for (int i = 0; i < Arenas.Length; i++)
			{
				arenas[i] = Fill(Obj(Arenas[i], root.transform).AddComponent<Arena>());
				// maxPlayers is set after Fill, so 8 holds whatever Fill leaves there.
				arenas[i].maxPlayers = 8;
			}
			gc.battleBot = Obj("BattleBot", root.transform).AddComponent<QuestBot>();
			// This needs the arenas built above, because each quest keeps a reference to one of
			// them.
			Quests(root.transform, arenas);
			gc.droppedMoneyPrefab = MoneyPrefab();
			gc.bloodPool = BloodPoolPrefab();
			Fill(gc);

			GameObject services = Obj("Services");
			services.AddComponent<PrefabController>();
			services.AddComponent<User>();
			services.AddComponent<Tovar>();
			services.AddComponent<Warehouse>();
			services.AddComponent<NetworkController>();
			services.AddComponent<ParseInit>();

			Bundles();
		}

		/// <summary>
		/// Each cell is unboxed with an exact cast, so these positions must hold boxed ints (and
		/// the category enum). A 20f or 20L in one of them throws InvalidCastException while
		/// building. The last cell must be a string.
		/// </summary>
		static void Item(Transform parent, object[] row)
		{
			int id = (int)row[0];
			UserItemPrefab p = Obj("Item" + id, parent).AddComponent<UserItemPrefab>();
			p.DBid = id;
			p.category = (int)(ITEM_CATEGORY)row[1];
			p.level = (int)row[2];
			p.price = (int)row[3];
			p.duration = (int)row[4];
			p.damage = (int)row[5];
			p.defense = (int)row[6];
			p.shieldValue = (int)row[7];
			p.shieldRange = (int)row[8];
			p.healthUp = (int)row[9];
			p.titleId = "Item." + id;
			string extra = (string)row[10];
			// Only exact matches set a flag. An empty or unknown extra leaves every flag false.
			p.poisoned = extra == "poisoned";
			p.shieldDestroyer = extra == "shieldDestroyer";
			p.penetratingBlow = extra == "penetratingBlow";
			p.vampire = extra == "vampire";
			p.woodenShield = extra == "wooden";
			p.demonShield = extra == "demon";
			// Amulet and ring come with fixed boosts (20 health, 3 damage) and are autoActivated,
			// like helmets.
			if (extra == "amulet") { p.healthBoost = 20; p.autoActivated = true; }
			if (extra == "ring") { p.damageBoost = 3; p.autoActivated = true; }
			// The body segment follows the id through Utils, not the category column. Rows that
			// none of these checks match keep the default segment.
			if (Utils.IsShield(id)) p.bodySegment = BODY_SEGMENT.LEFT_HAND;
			if (Utils.IsHelmet(id)) { p.bodySegment = BODY_SEGMENT.HEAD; p.autoActivated = true; }
			if (Utils.IsItem(id)) p.bodySegment = BODY_SEGMENT.BODY;
			Fill(p);
		}

		// type, level, award, limit, game mode, bots per group (a group a number), target weapon, target shield, boss
		static readonly object[][] quests =
		{
			new object[] { QUEST_TYPE.TRANING, 1, 50, 0, GAME_MODE.DEATHMATCH, new[] { 1 }, "all", "all", false },
			new object[] { QUEST_TYPE.KILL_NUMBER_OF_BOTS, 1, 100, 2, GAME_MODE.DEATHMATCH, new[] { 1, 1 }, "all", "all", false },
			new object[] { QUEST_TYPE.COLLECT_COINS, 1, 100, 3, GAME_MODE.DEATHMATCH, new[] { 1 }, "all", "all", false },
			new object[] { QUEST_TYPE.TEAM_PLAY_KILLS, 2, 150, 3, GAME_MODE.TEAM_DEATHMATCH, new[] { 3 }, "all", "all", false },
			new object[] { QUEST_TYPE.DUEL, 2, 150, 1, GAME_MODE.DEATHMATCH, new[] { 1 }, "swords", "all", false },
			new object[] { QUEST_TYPE.WITHOUT_SHIELD, 3, 200, 2, GAME_MODE.DEATHMATCH, new[] { 2 }, "all", "all", false },
			new object[] { QUEST_TYPE.BOSS, 3, 250, 1, GAME_MODE.DEATHMATCH, new[] { 1 }, "all", "all", true },
			new object[] { QUEST_TYPE.CHAMPION, 4, 300, 3, GAME_MODE.DEATHMATCH, new[] { 3 }, "all", "all", false },
			new object[] { QUEST_TYPE.MIDNIGHT_WARRIOR, 4, 300, 2, GAME_MODE.DEATHMATCH, new[] { 2 }, "all", "all", false },
			new object[] { QUEST_TYPE.TEST, 5, 400, 0, GAME_MODE.DEATHMATCH, new[] { 1, 2 }, "all", "all", false },
			new object[] { QUEST_TYPE.BREAKING_BAD, 5, 400, 2, GAME_MODE.DEATHMATCH, new[] { 2 }, "all", "all", false },
			new object[] { QUEST_TYPE.TEAMPLAY_CHAMPION, 6, 500, 5, GAME_MODE.TEAM_DEATHMATCH, new[] { 4 }, "all", "all", false },
		};

		/// <summary>Quest1 .. QuestN, one of each type the game's quest check knows, with their bot groups.</summary>
		static void Quests(Transform parent, Arena[] arenas)
		{
			for (int i = 0; i < quests.Length; i++)
			{
				object[] row = quests[i];
				Quest q = Obj("Quest" + (i + 1), parent).AddComponent<Quest>();
				q.type = (QUEST_TYPE)row[0];
				// The image follows the row index, so reordering rows changes each quest's image
				// as well as its Quest number.
				q.image = (QUEST_IMAGE_TYPE)i;
				q.level = (int)row[1];
				q.award = (int)row[2];
				q.limit = (int)row[3];
				q.gameMode = (GAME_MODE)row[4];
				// Rows alternate between the arenas: with two of them, Quest1 gets SmallArena,
				// Quest2 gets Castle, and Quest3 gets SmallArena again.
				q.arena = arenas[i % arenas.Length];
				q.targetWeapon = (string)row[6];
				q.targetShield = (string)row[7];
				// Keys are one-based, so the first row uses "Quest.1.Title".
				q.titleId = "Quest." + (i + 1) + ".Title";
				q.decriptionId = "Quest." + (i + 1) + ".Description";
				// Each entry is one group, given as its number of bots: { 1, 1 } makes two groups
				// of one bot, and { 3 } makes one group of three.
				int[] groups = (int[])row[5];
				q.enemiesGroup = new QuestBotGroup[groups.Length];
				for (int g = 0; g < groups.Length; g++)
				{
					QuestBotGroup group = Obj("Group" + g, q.transform).AddComponent<QuestBotGroup>();
					group.enemies = new QuestBot[groups[g]];
					for (int b = 0; b < groups[g]; b++)
					{
						QuestBot bot = Obj("Bot" + b, group.transform).AddComponent<QuestBot>();
						// The boss flag applies to every bot of the quest, and all bots get the
						// same AI level range of 15 to 40.
						bot.boss = (bool)row[8];
						bot.aiMinLevel = 15;
						bot.aiMaxLevel = 40;
						group.enemies[b] = bot;
					}
					q.enemiesGroup[g] = group;
				}
			}
		}

		static Transform MoneyPrefab()
		{
			GameObject go = Obj("DroppedMoney");
			go.AddComponent<PhotonView>();
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.isTrigger = true;
			go.AddComponent<MeshRenderer>();
			// MoneyDropped keeps the trigger box added just above.
			go.AddComponent<MoneyDropped>().boxCollider = box;
			return Prefab(go).transform;
		}

		static Transform BloodPoolPrefab()
		{
			GameObject go = Obj("BloodPool");
			Obj("Pool", go.transform).AddComponent<BloodPool>();
			return Prefab(go).transform;
		}

		/// <summary>Players1.unity3d with _PlayerPrefab0.._PlayerPrefab10; Items1.unity3d with _ItemsPrefabs.</summary>
		static void Bundles()
		{
			AssetBundle players = AssetBundle.Register("Players1.unity3d");
			// This builds one fighter prefab per CHARACTER value below MAX_CHARACTERS, named by
			// its number.
			for (int skin = 0; skin < (int)CHARACTER.MAX_CHARACTERS; skin++)
				players.Add("_PlayerPrefab" + skin, PlayerPrefab.Build((CHARACTER)skin));

			AssetBundle itemsBundle = AssetBundle.Register("Items1.unity3d");
			GameObject all = Obj("_ItemsPrefabs");
			foreach (object[] row in items)
			{
				int id = (int)row[0];
				// Ids 500 to 999 (VIP and the purchases in the table) get no model. Id 1000 still
				// gets one, because the upper bound is exclusive.
				if (id >= 500 && id < 1000) continue;
				UserItemsPrefabs model = Obj("Model" + id, all.transform).AddComponent<UserItemsPrefabs>();
				model.DBid = id;
				model.prefab = PlayerPrefab.ItemModel(id);
			}
			// All models go into the bundle as a single prefab, "_ItemsPrefabs", as children of
			// that object.
			itemsBundle.Add("_ItemsPrefabs", Prefab(all));
		}
	}
}
