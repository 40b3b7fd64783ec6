// An arena scene (one per name in GameController.levelsName): the LevelController with its HUD, the
// cameras, the spawn and waiting points, waypoints, the weapon-effect table, a wall, and the arena's
// UIMessageBoxController with the battle dialogs, built in code.
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using static Host.Wiring;

namespace Host
{
	public static class ArenaScene
	{
		public static void Register(string sceneName)
		{
			Engine.RegisterScene(sceneName, Build);
			// The scene bundle the desktop build downloads before loading the arena.
			AssetBundle.Register(sceneName + ".unity");
		}

		static void Build()
		{
			Obj("EventSystem").AddComponent<EventSystem>();
			Camera("MainCamera", new Vector3(0, 20, -20));
			Camera("PlayerCamera", new Vector3(0, 3, -4)).gameObject.AddComponent<MonoPlayerCamera>();
			Obj("PlayerTempSpawnPosition").tag = "PlayerTempSpawnPosition";
			GameObject.FindGameObjectWithTag("PlayerTempSpawnPosition").transform.position = new Vector3(0, 0, -40);

			Vector3[] spawns = { new Vector3(-6, 0, -6), new Vector3(6, 0, -6), new Vector3(-6, 0, 6), new Vector3(6, 0, 6) };
			for (int i = 0; i < spawns.Length; i++)
			{
				GameObject s = Obj("Spawner" + i);
				s.transform.position = spawns[i];
				s.transform.forward = -spawns[i];
				BoxCollider box = s.AddComponent<BoxCollider>();
				box.isTrigger = true;
				box.size = new Vector3(1.5f, 2, 1.5f);
				box.center = new Vector3(0, 1, 0);
				s.AddComponent<MonoSpawner>();
				Obj("Waypoint" + i).AddComponent<Waypoint>().transform.position = spawns[i] * 1.5f;
			}
			GameObject floor = Obj("Floor");
			floor.transform.position = new Vector3(0, -0.5f, 0);
			floor.AddComponent<BoxCollider>().size = new Vector3(60, 1, 60);
			GameObject wall = Obj("Wall");
			wall.transform.position = new Vector3(0, 1.5f, 12);
			wall.AddComponent<BoxCollider>().size = new Vector3(4, 3, 1);

			WeaponEffectsPrefabs effects = Obj("PoisonEffect").AddComponent<WeaponEffectsPrefabs>();
			effects.type = WEAPON_EFFECT_TYPE.POISONED;
			GameObject glow = Obj("PoisonGlow");
			glow.AddComponent<WeaponEffect>();
			effects.prefab = Prefab(glow).transform;

			GameObject canvas = UI("Canvas", null).gameObject;
			canvas.AddComponent<Canvas>();
			GameObject levelObject = Obj("Level", canvas.transform);
			levelObject.AddComponent<PhotonView>().viewID = 1;
			LevelController level = levelObject.AddComponent<LevelController>();
			Hud(level, canvas.transform);
			BattleDialogs(UI("MessageBoxes", canvas.transform).gameObject.AddComponent<UIMessageBoxController>());
		}

		static Camera Camera(string tag, Vector3 position)
		{
			GameObject go = Obj(tag);
			go.tag = tag;
			go.transform.position = position;
			go.AddComponent<AudioListener>();
			return go.AddComponent<Camera>();
		}

		/// <summary>A control of the HUD: an image whose first child is the touch area.</summary>
		static T Control<T>(string name, Transform parent, string label = null) where T : Component
		{
			RectTransform rt = UI(name, parent);
			rt.gameObject.AddComponent<Image>();
			RectTransform area = UI("Area", rt);
			area.sizeDelta = new Vector2(120, 120);
			if (label != null) Label(rt, label);
			return typeof(T) == typeof(RectTransform) ? (T)(Component)rt : rt.gameObject.AddComponent<T>();
		}

		static void Hud(LevelController level, Transform canvas)
		{
			Transform hud = UI("Hud", canvas);
			level.moveImageBackground = Control<RectTransform>("Joystick", hud);
			level.moveImageBackground.anchoredPosition = new Vector2(150, 150);
			level.moveImage = UI("Knob", level.moveImageBackground);
			level.attackImage = Fill(Control<UIBattleControl>("Attack", hud));
			level.attackImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(1150, 150);
			level.blockImage = Fill(Control<UIBattleControl>("Block", hud));
			level.blockImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(1000, 150);
			level.statsImage = Fill(Control<UIBattleControl>("Stats", hud));
			level.statsImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(640, 650);
			level.exitToMenuImage = Fill(Control<UIBattleControl>("Exit", hud));
			level.exitToMenuImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(1200, 650);
			level.inventoryImage = Control<RectTransform>("Inventory", hud);
			level.inventoryImage.anchoredPosition = new Vector2(1150, 350);
			level.lockTargetImage = Control<RectTransform>("LockTarget", hud);
			level.lockTargetImage.anchoredPosition = new Vector2(640, 400);
			level.teamSelectText = Label(UI("TeamSelect", hud), "GameMode.1").transform.parent;
			level.redTeamButton = Label(UI("RedTeam", hud), "Team.1").transform.parent;
			level.blueTeamButton = Label(UI("BlueTeam", hud), "Team.2").transform.parent;
			level.traningTask = Add<Text>("Task", UI("TaskPanel", hud));
			level.questText = Add<Text>("Quest", UI("QuestPanel", hud));
			level.healthText = Add<Text>("Health", hud);
			level.shieldText = Label(UI("ShieldText", hud), "ShieldHealthUp").transform.parent as RectTransform;
			level.topStats = Stats("TopStats", hud);
			level.topTeamStats = Stats("TopTeamStats", hud);
			Fill(level, "playerName", 8, "statusMessages", 5);
			level.healthBar.sizeDelta = new Vector2(300, 20);
		}

		static UIBattleStats Stats(string name, Transform parent)
		{
			UIBattleStats stats = Add<UIBattleStats>(name, parent);
			return Fill(stats, "names", 8, "kills", 8, "deaths", 8, "coins", 8, "pings", 8, "ids", 8, "vips", 8);
		}

		static RectTransform Box<T>(string name, Transform parent, params string[] labels) where T : UIMessageBox
		{
			RectTransform rt = UI(name, parent);
			foreach (string key in labels) Label(rt, key);
			return (RectTransform)Fill(rt.gameObject.AddComponent<T>()).transform;
		}

		static void BattleDialogs(UIMessageBoxController c)
		{
			Transform p = c.transform;
			c.screenLock = UI("screenLock", p);
			RectTransform inventory = UI("battleInventory", p);
			Fill(inventory.gameObject.AddComponent<UIBattleInventoryMessageBox>(), "images", 9, "selected", 9);
			c.battleInventory = inventory;
			c.traning = Box<UIMessageBox>("traning", p, "Button.Close");
			c.battleExitToMenu = Box<UIBattleMenuMessageBox>("battleExitToMenu", p, "BattleMenu.MessageBox.Header", "CreateFight.BackToMenu");
			RectTransform chat = UI("chat", p);
			Label(chat, "Chat.MessageBox.Header");
			c.chat = Fill(chat.gameObject.AddComponent<UIChatMessageBox>(), "chatMessages", 10);
			c.standart = Box<UIMessageBox>("standart", p, "Button.Close");
			c.outOfWeapon = Box<UIMessageBox>("outOfWeapon", p);
		}
	}
}
