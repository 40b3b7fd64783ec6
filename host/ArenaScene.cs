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
		/// <summary>
		/// Each arena name gets two registrations: the scene builder under the name itself, and a
		/// bundle named after it with ".unity" appended, so "Castle_1" gives "Castle_1.unity".
		/// </summary>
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
			GameObject spawn = Obj("PlayerTempSpawnPosition");
			spawn.tag = "PlayerTempSpawnPosition";
			spawn.transform.position = new Vector3(0, 0, -40);

			// The four spawners sit on the corners of a 12 by 12 square around the origin.
			Vector3[] spawns = { new Vector3(-6, 0, -6), new Vector3(6, 0, -6), new Vector3(-6, 0, 6), new Vector3(6, 0, 6) };
			for (int i = 0; i < spawns.Length; i++)
			{
				GameObject s = Obj("Spawner" + i);
				s.transform.position = spawns[i];
				// Facing minus the position turns each spawner toward the origin; the one at
				// (-6,0,-6) looks along (6,0,6).
				s.transform.forward = -spawns[i];
				BoxCollider box = s.AddComponent<BoxCollider>();
				box.isTrigger = true;
				box.size = new Vector3(1.5f, 2, 1.5f);
				// A height of 2 centred at y 1 puts the bottom of the trigger at the spawner's own
				// height.
				box.center = new Vector3(0, 1, 0);
				s.AddComponent<MonoSpawner>();
				// Waypoint i sits on the same diagonal 1.5 times as far out, so Waypoint0 is at
				// (-9,0,-9), behind Spawner0.
				Obj("Waypoint" + i).AddComponent<Waypoint>().transform.position = spawns[i] * 1.5f;
			}
			GameObject floor = Obj("Floor");
			// A slab 1 unit thick centred at y -0.5 puts the walkable top at y 0. A width of 60
			// spans -30 to 30 on x and z.
			floor.transform.position = new Vector3(0, -0.5f, 0);
			floor.AddComponent<BoxCollider>().size = new Vector3(60, 1, 60);
			GameObject wall = Obj("Wall");
			// Centred at y 1.5 with a height of 3, the wall stands from y 0 to 3 at z 12.
			wall.transform.position = new Vector3(0, 1.5f, 12);
			wall.AddComponent<BoxCollider>().size = new Vector3(4, 3, 1);

			WeaponEffectsPrefabs effects = Obj("PoisonEffect").AddComponent<WeaponEffectsPrefabs>();
			effects.type = WEAPON_EFFECT_TYPE.POISONED;
			GameObject glow = Obj("PoisonGlow");
			glow.AddComponent<WeaponEffect>();
			// The table keeps the prefab made from the glow, not the glow object itself.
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
		static T Control<T>(string name, Transform parent, Vector2 at) where T : Component
		{
			RectTransform rt = UI(name, parent);
			rt.anchoredPosition = at;
			rt.gameObject.AddComponent<Image>();
			UI("Area", rt).sizeDelta = new Vector2(120, 120);
			// When T is RectTransform, the control's existing RectTransform is returned instead of
			// adding a second one. The cast through Component is needed because C# has no direct
			// conversion from RectTransform to the type parameter.
			return typeof(T) == typeof(RectTransform) ? (T)(Component)rt : rt.gameObject.AddComponent<T>();
		}

		static void Hud(LevelController level, Transform canvas)
		{
			Transform hud = UI("Hud", canvas);
			level.moveImageBackground = Control<RectTransform>("Joystick", hud, new Vector2(150, 150));
			// The knob is a child of the joystick background, so it moves with it.
			level.moveImage = UI("Knob", level.moveImageBackground);
			level.attackImage = Fill(Control<UIBattleControl>("Attack", hud, new Vector2(1150, 150)));
			level.blockImage = Fill(Control<UIBattleControl>("Block", hud, new Vector2(1000, 150)));
			level.statsImage = Fill(Control<UIBattleControl>("Stats", hud, new Vector2(640, 650)));
			level.exitToMenuImage = Fill(Control<UIBattleControl>("Exit", hud, new Vector2(1200, 650)));
			level.inventoryImage = Control<RectTransform>("Inventory", hud, new Vector2(1150, 350));
			level.lockTargetImage = Control<RectTransform>("LockTarget", hud, new Vector2(640, 400));
			// These fields hold the parent of the label's transform, not the label.
			level.teamSelectText = Label(UI("TeamSelect", hud), "GameMode.1").transform.parent;
			level.redTeamButton = Label(UI("RedTeam", hud), "Team.1").transform.parent;
			level.blueTeamButton = Label(UI("BlueTeam", hud), "Team.2").transform.parent;
			level.traningTask = Add<Text>("Task", UI("TaskPanel", hud));
			level.questText = Add<Text>("Quest", UI("QuestPanel", hud));
			level.healthText = Add<Text>("Health", hud);
			// The "as" cast leaves shieldText null if that parent is not a RectTransform.
			level.shieldText = Label(UI("ShieldText", hud), "ShieldHealthUp").transform.parent as RectTransform;
			level.topStats = Stats("TopStats", hud);
			level.topTeamStats = Stats("TopTeamStats", hud);
			Fill(level, "playerName", 8, "statusMessages", 5);
			// This must stay after the Fill call, because healthBar is not assigned anywhere
			// earlier in this method.
			level.healthBar.sizeDelta = new Vector2(300, 20);
		}

		static UIBattleStats Stats(string name, Transform parent)
		{
			UIBattleStats stats = Add<UIBattleStats>(name, parent);
			// Each column has eight entries, matching the maxPlayers of 8 that each arena gets in
			// BootScene.
			return Fill(stats, "names", 8, "kills", 8, "deaths", 8, "coins", 8, "pings", 8, "ids", 8, "vips", 8);
		}

		static void BattleDialogs(UIMessageBoxController c)
		{
			Transform p = c.transform;
			c.screenLock = UI("screenLock", p);
			c.battleInventory = (RectTransform)Fill(Dialog<UIBattleInventoryMessageBox>("battleInventory", p), "images", 9, "selected", 9).transform;
			c.traning = Box<UIMessageBox>("traning", p, "Button.Close");
			c.battleExitToMenu = Box<UIBattleMenuMessageBox>("battleExitToMenu", p, "BattleMenu.MessageBox.Header", "CreateFight.BackToMenu");
			c.chat = Fill(Dialog<UIChatMessageBox>("chat", p, "Chat.MessageBox.Header"), "chatMessages", 10);
			c.standart = Box<UIMessageBox>("standart", p, "Button.Close");
			c.outOfWeapon = Box<UIMessageBox>("outOfWeapon", p);
		}
	}
}
