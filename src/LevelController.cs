/*
 * Runs the battle scene's per-frame logic and its uGUI HUD. Start caches the scene's players,
 * spawners, cameras and network controller, builds the training-task queue and applies the device
 * quality settings. After that, Update ages the AI-audible virtual sounds, drives the training
 * sequence, runs delayed bot balancing, expires status text, refreshes round stats and syncs the
 * bars and panels with the local player's state. Players, bots and coins are created through
 * Photon RPCs that run on each targeted client, with the view ID allocated by the caller.
 * Scene-level actions such as sounds, coins and bot balancing are skipped unless
 * networkController.IsMyRoom() holds. Start must run first, because many methods read the arrays
 * and controller it caches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using CodeStage.AntiCheat;
using ObscuredTypes = CodeStage.AntiCheat.ObscuredTypes;

/**
 * Level controller
 * 
 */
public class LevelController : Photon.MonoBehaviour
{
	public Projector blobShadowPrefab;

	// UI
	public RectTransform healthBarBorder;
	public RectTransform shieldBarBorder;
	public RectTransform healthBar;
	public RectTransform shieldBar;
	public Text healthText;
	/// <summary>
	/// Shown and hidden together with the shield bar and the block button by ShowShieldHealthBar.
	/// </summary>
	public RectTransform shieldText;
	public RectTransform waitingForRespawn;
	public RectTransform moveImageBackground;
	public RectTransform moveImage;
	/// <summary>
	/// Part of the battle interface that ShowUserBattleInterface toggles while the local player is
	/// alive.
	/// </summary>
	public UIBattleControl attackImage;
	public UIBattleControl blockImage;
	/// <summary>
	/// Highlighted while round stats are toggled on, and kept hidden during training whatever the
	/// interface state.
	/// </summary>
	public UIBattleControl statsImage;
	public UIBattleStats topStats;
	public UIBattleStats topTeamStats;
	public Transform teamSelectText;
	public Transform redTeamButton;
	public Transform blueTeamButton;
	public UIBattleControl exitToMenuImage;
	public RectTransform inventoryImage;
	public RectTransform lockTargetImage;

	// Training
	public Text traningTask;

	/// <summary>
	/// Pool of on-screen name labels. SetNameUI gives each spawned player the first free slot and
	/// UnsetNameUI returns it, so at most playerName.Length players get a label at once.
	/// </summary>
	public Text[] 		playerName;
	/// <summary>
	/// Runs parallel to playerName, index for index: true while that label belongs to a player. It
	/// is sized in Start from playerName.Length.
	/// </summary>
	private bool[]		playerNameUsed;

	/// <summary>
	/// The quest panel is this text's parent object; ShowQuestText toggles the parent, not the text
	/// itself.
	/// </summary>
	public Text			questText;
	public Image		questSuccess;
	public Image		questFailed;

	// Sounds
	public AudioClip	sndButtonClick;
	public AudioClip	sndInventoryOpen;
	public AudioClip	sndInventoryClose;
	public AudioClip	sndQuestFailed;
	public AudioClip	sndQuestSuccess;

	// State
	private bool 		showUserBattleInterface 		= true;
	
	// Life UI parametres
	private float 		lifeStartWidth					= 0;

	// State
	private bool		startInterface					= false;

	// Cache
	private MonoPlayer[] activePlayers;
	/// <summary>
	/// mainCamera is re-fetched by tag in SetMainCameraEnabled, which refreshes this cache.
	/// </summary>
	private Camera 		mainCamera, playerCamera;
	private NetworkController networkController;
	/// <summary>
	/// Snapshot taken once in Start. CreateCoins sizes the coin count from it and
	/// GetRandomSpawnerPosition picks from it.
	/// </summary>
	private MonoSpawner[] spawners;
	/// <summary>
	/// Object tagged PlayerTempSpawnPosition. The local player spawns at its pose, and bots take
	/// only its rotation.
	/// </summary>
	private Transform 	playerTempSpawnPosition;

	/// <summary>
	/// Three queues of VirtualSound that AI listeners query through GetNearestSound. Each entry
	/// lives about one second, and VirtualSoundsThink removes expired entries from the front only.
	/// </summary>
	private Queue highPriorityVirtualSounds 			= new Queue();
	private Queue mediumPriorityVirtualSounds 			= new Queue();
	private Queue lowPriorityVirtualSounds 				= new Queue();

	/// <summary>
	/// Next time the waiting dots advance; it ticks every half second while the local player is
	/// dead or missing.
	/// </summary>
	private float waitForRespawnDotsTime				= 0;
	private string waitForRespawnDots					= string.Empty;

	// Show/hide help text
	private float helpTextTime							= 0;

	// Players
	private MonoPlayer currentPlayer;

	/// <summary>
	/// Recent status lines, oldest first, capped at five, each expiring five seconds after it is
	/// added. It feeds both the uGUI lines and the IMGUI draw method.
	/// </summary>
	private Queue statusTextQueue 						= new Queue();
	/// <summary>
	/// GUIStyles used by the immediate-mode Draw methods; their text colour is changed per row
	/// before each label.
	/// </summary>
	private GUIStyle statusFont							= new GUIStyle();
	private GUIStyle bigFont							= new GUIStyle();

	// Chat
	private bool chatEnabled							= false;
	private string chatMessage 							= string.Empty;

	private Queue chatTextQueue							= new Queue();

	// Stats

	// Show stats per FIRE BUTTON
	private bool showRoundStats							= false;
	// Stats data
	private ArrayList roundStats						= new ArrayList();
	/// <summary>
	/// Holds exactly two team entries, created in Start. UpdateRoundStats rewrites their team and
	/// name by position on each call, so the entry for team t is found at index t - 1.
	/// </summary>
	private ArrayList teamRoundStats					= new ArrayList();

	// User checking
	private ObscuredTypes.ObscuredFloat checkPlayerUniqueTime = (ObscuredTypes.ObscuredFloat)0;

	// Chat block
	private System.TimeSpan chatBannedHours				= default(System.TimeSpan);

	// After player connected balance bots
	private float proceedBotAutoBalance					= 0;

	// Dropped coins
	private List<MoneyDropped> droppedMoneyList 		= new List<MoneyDropped>();

	/// <summary>
	/// Blood pools currently in use, oldest first; when the pool cap is reached, SpawnBloodPool
	/// recycles from the front.
	/// </summary>
	private List<BloodPool> activeBloodPoolList 		= new List<BloodPool>();
	/// <summary>
	/// Deactivated pools ready for reuse; RemoveBloodPool moves pools here.
	/// </summary>
	private List<BloodPool> freeBloodPoolList 			= new List<BloodPool>();

	// Weapon effects
	private WeaponEffectsPrefabs[] weaponEffectsPrefabs;

	// Training things
	private MessageBox 	 messageBox;

	// Training tasks
	private Queue traningTasks 							= new Queue();

	// Messages from AI
	public Text[] statusMessages;

	/// <summary>
	/// Last ten chat entries, shared with the chat panel through GetChatMessages. The same
	/// StatusText objects also pass through statusTextQueue.
	/// </summary>
	private Queue chatMessages 							= new Queue();

	/// <summary>
	/// The training task whose completion is being watched. It is null between tasks, and also
	/// while the delay to the next task counts down.
	/// </summary>
	private TraningTask currentTraningTask				= null;
	/// <summary>
	/// Time before which the next training task's message may not appear; each completed task sets
	/// it a few seconds ahead.
	/// </summary>
	private float traningTaskCompleteTime				= 0;

	// Help flags
	private bool traningMoveSide						= false;
	/// <summary>
	/// Both movement flags must become true, possibly on different frames, before the MOVING task
	/// completes. Nothing here resets them.
	/// </summary>
	private bool traningMoveForward						= false;
	private bool traningInventoryShowed					= false;
	/// <summary>
	/// Ensures the TARGETING task disables an AI only once.
	/// </summary>
	private bool traningAiDisabled						= false;

	/**
	 * Init UI, scene
	 */
	void Start()
	{
		// The controller sits at the origin, and this matters elsewhere: new blood pools are
		// instantiated at its position, and PlayerConnected sends its position along with coin
		// data.
		transform.position = Vector3.zero;

		@global.gameController.SendScreenMetric("Level.Start");

		// Fills activePlayers and gives roundStats one fresh entry per player found at this point.
		RecalcActivePlayers ();

		spawners = (MonoSpawner[])FindObjectsOfType(typeof(MonoSpawner));

		// FindGameObjectWithTag returns null when no object has the tag, so a scene without
		// MainCamera or PlayerCamera tags throws here.
		mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
		playerCamera = GameObject.FindGameObjectWithTag("PlayerCamera").GetComponent<Camera>();

		networkController = (NetworkController)FindObjectOfType(typeof(NetworkController));

		weaponEffectsPrefabs = (WeaponEffectsPrefabs[])FindObjectsOfType(typeof(WeaponEffectsPrefabs));

		// The scene must contain an object tagged PlayerTempSpawnPosition, because
		// InstantiatePlayer and AddBot read its transform.
		playerTempSpawnPosition = GameObject.FindGameObjectWithTag("PlayerTempSpawnPosition").transform;
		
		statusFont.fontStyle = FontStyle.Bold;

		bigFont.fontSize = 18;
		bigFont.alignment 							= TextAnchor.MiddleCenter;
		bigFont.normal.textColor 					= Color.white;

		// helpTextTime marks fifteen seconds after level start.
		helpTextTime = Time.time + 15;

		// Two team slots are created here; UpdateRoundStats later gives them team 1 and team 2 by
		// position.
		teamRoundStats.Clear();

		STATS_DATA teamStatsData;

		teamStatsData = new STATS_DATA();

		teamRoundStats.Add(teamStatsData);

		teamStatsData = new STATS_DATA();

		teamRoundStats.Add(teamStatsData);

		// Runs after both cameras are cached, because the low-quality path strips effects from
		// them.
		SetupDeviceSettings();

		@global.gameController.UpdateFontForObject(transform);

		// Every label slot starts free.
		playerNameUsed = new bool[playerName.Length];

		// With no quest this hides the quest panel and both result icons. With an unfinished quest
		// it hides only the panel.
		ShowQuestText (false);

		Quest currentQuest = @global.gameController.GetCurrentQuest();
		if (currentQuest != null) {
			SetQuestText(currentQuest.GetTaskText());
		}

		User user = @global.gameController.GetDBUser();

		// The first visit stores "1" for the social-training metric. Later visits find a non-empty
		// value and skip the write.
		if (user.GetSettingsValue(METRIC.SOCIAL_TRANING) == string.Empty) {
			user.SetSettingsValueForKey(METRIC.SOCIAL_TRANING, "1");
			user.UpdateSettings();
		}

		// All name labels and status lines start hidden; SetNameUI and UpdateStatusTextUI take
		// over from here.
		for (int i=0; i<playerName.Length; i++) {
			playerName[i].gameObject.SetActive(false);
		}

		for (int i=0; i<statusMessages.Length; i++) {
			statusMessages[i].gameObject.SetActive(false);
		}
		
		// Traning
		bool isMobile = @global.gameController.isMobile;

		// In training, seven tasks are queued in fixed order. TraningThink shows them one by one
		// from the front, and HideMessageBox dequeues each one when its box closes. Titles select
		// localization keys and differ on mobile, except the inventory task.
		if (networkController.isTraning) {
			TraningTask task = new TraningTask ();
			task.type = TRANING_TASK.MOVING;
			task.title = isMobile ? "MobileMove" : "Move";
			traningTasks.Enqueue (task);

			task = new TraningTask ();
			task.type = TRANING_TASK.ROLL;
			task.title = isMobile ? "MobileRoll" : "Roll";
			traningTasks.Enqueue (task);

			task = new TraningTask ();
			task.type = TRANING_TASK.INVENTORY;
			task.title = "MobileInventory";
			traningTasks.Enqueue (task);

			task = new TraningTask ();
			task.type = TRANING_TASK.ATTACK1;
			task.title = isMobile ? "MobileAttack1" : "Attack1";
			traningTasks.Enqueue (task);

			task = new TraningTask ();
			task.type = TRANING_TASK.ATTACK2;
			task.title = isMobile ? "MobileAttack2" : "Attack2";
			traningTasks.Enqueue (task);

			task = new TraningTask ();
			task.type = TRANING_TASK.ENEMY;
			task.title = isMobile ? "MobileEnemy" : "Enemy";
			traningTasks.Enqueue (task);

			task = new TraningTask ();
			task.type = TRANING_TASK.SUCCESS;
			task.title = isMobile ? "MobileSuccess" : "Success";
			traningTasks.Enqueue (task);
		}

		// InitUI hides the battle HUD, team picker, stats and waiting text until UpdateUI decides
		// what to show.
		InitUI ();

		// The health bar's full width is captured once and treated as 100% for both the health and
		// shield bars. Zero is used when no bar is assigned.
		lifeStartWidth = healthBar != null ? healthBar.rect.size.x : 0;
	}

	/**
	 * HW Settings
	 */
	private void SetupDeviceSettings()
	{
		User user = @global.gameController.GetDBUser();
		string deviceSettings;

		// Shadows are turned off on every light in the scene, whatever the quality setting.
		Light[] lights = (Light[])FindObjectsOfType (typeof(Light));

		foreach (Light light in lights) {
			light.shadows = LightShadows.None;
		}
		deviceSettings = user.GetSettingsValue (SETTINGS.HIGHQUALITY);

		// A stored value of "0" selects low quality. In that case the quality level is set to 0,
		// both cameras switch to forward rendering and lose any SunShafts effect, and every object
		// tagged HighQuality is deactivated.
		if (deviceSettings == "0") {
			QualitySettings.SetQualityLevel (0, true);

			if (playerCamera != null) {
				playerCamera.renderingPath = RenderingPath.Forward;

				UnityStandardAssets.ImageEffects.SunShafts sunShafts = playerCamera.GetComponent<UnityStandardAssets.ImageEffects.SunShafts> ();

				if (sunShafts != null) {
					// DestroyImmediate removes the component at once rather than at the end of the
					// frame.
					DestroyImmediate (sunShafts);
				}
			}

			if (mainCamera != null) {
				mainCamera.renderingPath = RenderingPath.Forward;

				UnityStandardAssets.ImageEffects.SunShafts sunShafts = mainCamera.GetComponent<UnityStandardAssets.ImageEffects.SunShafts> ();

				if (sunShafts != null) {
					DestroyImmediate (sunShafts);
				}
			}

			GameObject[] highQualityObjects = GameObject.FindGameObjectsWithTag ("HighQuality");

			foreach (GameObject highQualityObject in highQualityObjects) {
				highQualityObject.SetActive (false);
			}
		} else {
			// Any other value, including an empty one, selects quality level 2 on mobile and 5
			// elsewhere. The level is applied only when it differs from the current one.
			int currentLevel = QualitySettings.GetQualityLevel ();

			int newLevel = @global.gameController.isMobile ? 2 : 5;

			if (currentLevel != newLevel) {
				QualitySettings.SetQualityLevel (newLevel, true);
			}
		}

		deviceSettings = user.GetSettingsValue(SETTINGS.SOUND);
		// A stored "0" turns audio off; any other value leaves audio as it is.
		if (deviceSettings == "0") {
			@global.audioController.EnableAudio(false);
		}
	}

	public bool IsChatBanned()
	{
		// The stored ban end date is compared against the server clock, not the device clock. An
		// empty value means no ban.
		ObscuredTypes.ObscuredString chatBanned = (ObscuredTypes.ObscuredString)@global.gameController.GetDBUser().GetSettingsValue(METRIC.CHAT_BLOCKED_DATE);

		if (chatBanned != (ObscuredTypes.ObscuredString)(string.Empty)) {
			System.DateTime currentTime = @global.gameController.GetDBUser().GetServerDateTime();
			// DateTime.Parse throws FormatException if the stored text is not a date.
			System.DateTime bannedTime 	= System.DateTime.Parse ((string)chatBanned);

			if (currentTime < bannedTime) {
				// Side effect: chatBannedHours keeps the time remaining. For example, a ban ending
				// at 18:00 with a server time of 15:30 stores 2:30 and returns true.
				chatBannedHours = bannedTime.Subtract (currentTime);
				return true;
			}
		}

		return false;
	}

	private void Reset()
	{
		// Empties all three virtual-sound queues.
		highPriorityVirtualSounds.Clear();
		mediumPriorityVirtualSounds.Clear();
		lowPriorityVirtualSounds.Clear();
	}

	/**
	 * Create money cells
	 */
	public void CreateCoins() 
	{
		// Only a client for which IsMyRoom() holds creates coins, which keeps coins from being
		// created more than once.
		if (!networkController.IsMyRoom()) {
			return;
		}
		// Creates two more coins than there are spawners. For example, four spawners give six
		// RPCs.
		for (int i=0; i<spawners.Length + 2; i++) {
			// A scene view ID is sent to all clients, including this one, so every copy of a coin
			// shares the same PhotonView ID.
			int viewId	= PhotonNetwork.AllocateSceneViewID();

			photonView.RPC("CallSpawnMoney", PhotonTargets.All, viewId);
		}
	}

	/**
	 * Set main camera state
	 */
	public void SetMainCameraEnabled(bool state)
	{
		// Exactly one of the two cameras renders, and its AudioListener is switched along with it,
		// so only one listener is active at a time. Passing true enables the main camera; passing
		// false enables the player camera.
		GameObject playerCameraObj	= GameObject.FindGameObjectWithTag("PlayerCamera");
		Camera cam = playerCameraObj.GetComponent<Camera>();
		cam.enabled					= !state;
		// Change audio listener
		cam.GetComponent<AudioListener>().enabled = !state;

		mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
		cam = mainCamera.GetComponent<Camera>();
		cam.enabled					= state;
		// Change audio listener
		cam.GetComponent<AudioListener>().enabled = state;
	}

	/**
	 * Call bot balance function after connection delay
	 */
	public void ProceedBotAutoBalance()
	{
		// Schedules a balance one second from now. Update runs it once the time has passed and
		// currentPlayer is set.
		proceedBotAutoBalance		= Time.time + 1;
	}

	public Vector3 GetRandomSpawnerPosition(out Vector3 spawnDirection)
	{
		// A spawner counts as free when GetVictimCollider() returns null.
		ArrayList	freeSpawners	= new ArrayList();
		spawnDirection				= Vector3.zero;

		for (int i=0; i<spawners.Length; i++) {
			if (spawners[i].GetVictimCollider() == null) {
				freeSpawners.Add(spawners[i]);
			}
		}

		if (freeSpawners.Count > 0) {
			// Picks uniformly among free spawners; the int overload of Random.Range excludes its
			// upper bound.
			Transform trans			= ((MonoSpawner)freeSpawners[Random.Range(0, freeSpawners.Count)]).transform;

			spawnDirection			= trans.forward;

			return trans.position;
		}

		// When no spawner is free, both the position and the direction are zero.
		return Vector3.zero;
	}

	public void RecalcActivePlayers()
	{
		// Takes a fresh snapshot of every MonoPlayer. roundStats is replaced by blank entries, one
		// per player, so the values shown stay stale until the next UpdateRoundStats.
		activePlayers				= (MonoPlayer[])FindObjectsOfType(typeof(MonoPlayer));

		roundStats.Clear();

		for (int i=0; i<activePlayers.Length; i++) {
			STATS_DATA roundStatsData;
			roundStatsData = new STATS_DATA();
			roundStats.Add(roundStatsData);
		}
	}

	private void CheckPlayerUnique()
	{
		User user = @global.gameController.GetDBUser();

		for (int i=0; i<activePlayers.Length; i++) {
			// Another non-AI player whose dbId equals this user's id counts as a duplicate. The
			// metric is incremented once per check, even if several players match.
			if (activePlayers[i] != currentPlayer && !activePlayers[i].IsAI() && activePlayers[i].GetStats().dbId == user.GetId()) {
				user.IncrementSettingsValueForKey(METRIC.CHEAT_DOUBLE);
				user.UpdateSettings();
				break;
			}
		}
	}
	
	public MonoPlayer[] GetActivePlayers()
  	{
    	// Returns the cached array itself. It is replaced, not modified, on each
    	// RecalcActivePlayers, so callers must not keep it across a recalc.
    	return activePlayers;
  	}

	/**
	 * Remove me from whole scene
	 */
	public void RemoveMeFromData(MonoPlayer me)
	{
		// Order matters. First every player drops its references to the leaving one, then sounds
		// are detached from it, then bots are rebalanced, then the snapshot is rebuilt, and
		// finally the leaving player's name label is freed.
		foreach(MonoPlayer player in activePlayers) {
			player.ClearDataFrom(me);
		}

		foreach(VirtualSound sound in highPriorityVirtualSounds) {
			if (sound.owner == me) {
				// After this, owner is null while ownerIsPlayer stays true. That combination
				// passes neither branch of GetNearestSound's filter, so these sounds stop being
				// heard.
				sound.owner = null;
			}
		}

		foreach(VirtualSound sound in mediumPriorityVirtualSounds) {
			if (sound.owner == me) {
				sound.owner = null;
			}
		}
		
		foreach(VirtualSound sound in lowPriorityVirtualSounds) {
			if (sound.owner == me) {
				sound.owner = null;
			}
		}

		BotAutoBalance();

		RecalcActivePlayers ();

		UnsetNameUI (me.GetNickText ());
	}

	void Update()
	{
		// Sound ageing runs every frame, whatever the local player's state.
		VirtualSoundsThink();

		// While the player is dead or missing, the dots cycle every 0.5 s through "", ".", "..",
		// "...". Reaching "...." resets them to empty, so a full cycle takes two seconds.
		if (currentPlayer == null || currentPlayer.GetLifeState() == Utils.STATE_DEAD) {
			if (waitForRespawnDotsTime < Time.time) {
				waitForRespawnDotsTime 	= Time.time + 0.5f;

				waitForRespawnDots = string.Format("{0}.", waitForRespawnDots);

				if (waitForRespawnDots == "....") {
					waitForRespawnDots = string.Empty;
				}
			}
		} else {
			// PlayerThink runs only while currentPlayer is set and not dead, and TraningThink
			// relies on that.
			PlayerThink();
		}

		// Zero means no balance is pending. Requiring currentPlayer delays a scheduled balance
		// until the local player exists.
		if (proceedBotAutoBalance != 0 && proceedBotAutoBalance < Time.time && currentPlayer != null) {
			proceedBotAutoBalance = 0;
			BotAutoBalance();
			RecalcActivePlayers();
		}

		UpdateTeamSelect();
			
		UpdateStatusText();

		UpdateRoundStats (false);

		UpdateUI ();
	}

	private void UpdateUnique()
	{
		// Zero means no check is pending. The time is cleared before the check, so each scheduled
		// check runs once.
		if (checkPlayerUniqueTime != 0 && checkPlayerUniqueTime < Time.time) {
			checkPlayerUniqueTime = (ObscuredTypes.ObscuredFloat)0;

			CheckPlayerUnique();
		}
	}

	/**
	 * Get player by PhotonView id
	 */
	public MonoPlayer GetPlayerByViewId(int id)
	{
		// -1 is treated as "no player" and skips the search.
		if (id == -1) {
			return null;
		}

		// A linear search over the cached players. A player spawned after the last
		// RecalcActivePlayers is not found.
		foreach (MonoPlayer player in activePlayers) {
			 if (player.GetPhotonView() != null && player.GetPhotonView().viewID == id) {
				return player;
			}
		}

		Debug.Log("warning: player by view id is not found! id: " + id);
		
		return null;
	}

	private void PlayerThink()
	{		
		// Traning
		TraningThink ();
	}

	private void TraningThink()
	{
		// Does nothing outside training.
		if (!networkController.isTraning) {
			return;
		}

		if (currentTraningTask != null) {
			if (currentTraningTask.type == TRANING_TASK.MOVING) {
				if (currentPlayer != null) {
					// The animator's "Z" float drives both flags: a positive value marks forward
					// movement, a negative value marks the other direction. The task completes
					// only after both have been seen.
					float x = currentPlayer.GetAnimator().GetFloat("Z");

					if (x > 0) {
						traningMoveForward = true;
					}

					if (x < 0) {
						traningMoveSide = true;
					}
				}

				if (traningMoveForward && traningMoveSide) {
					currentTraningTask = null;
					
					// A three-second pause follows before the next task's message can appear.
					traningTaskCompleteTime = Time.time + 3;
				}
			}
			else if (currentTraningTask.type == TRANING_TASK.ROLL) {
				if (currentPlayer != null) {
					int action = currentPlayer.GetAnimator().GetInteger("Action");

					// Any of the four roll actions completes the task.
					if (action == (int)ANIM.ROLL || action == (int)ANIM.ROLL_FORWARD ||
						action == (int)ANIM.ROLL_LEFT || action == (int)ANIM.ROLL_RIGHT) {
						currentTraningTask = null;

						traningTaskCompleteTime = Time.time + 3;
					}
				}
			}
			else if (currentTraningTask.type == TRANING_TASK.RUN) {
				// An animator "Speed" above 5 counts as running.
				if (currentPlayer != null && currentPlayer.GetAnimator().GetFloat("Speed") > 5) {
					currentTraningTask = null;
					
					traningTaskCompleteTime = Time.time + 3;
				}
			}
			else if (currentTraningTask.type == TRANING_TASK.ATTACK1) {
				if (currentPlayer != null) {
					ANIM currentAction = (ANIM)currentPlayer.GetAnimator().GetInteger("Action");
					
					// Any of the three basic attack actions completes the task.
					if (currentAction == ANIM.ATTACK || currentAction == ANIM.ATTACK2 || currentAction == ANIM.ATTACK3) {
						currentTraningTask = null;
						
						traningTaskCompleteTime = Time.time + 3;
					}
				}
			}
			else if (currentTraningTask.type == TRANING_TASK.ATTACK2) {
				if (currentPlayer != null) {
					ANIM currentAction = (ANIM)currentPlayer.GetAnimator().GetInteger("Action");
					
					// Any of the six left or right attack variants completes the task.
					if (currentAction == ANIM.ATTACK_LEFT || currentAction == ANIM.ATTACK_RIGHT ||
						currentAction == ANIM.ATTACK_LEFT2 || currentAction == ANIM.ATTACK_RIGHT2 ||
						currentAction == ANIM.ATTACK_LEFT3 || currentAction == ANIM.ATTACK_RIGHT3) {
						currentTraningTask = null;
						
						traningTaskCompleteTime = Time.time + 3;
					}
				}
			}
			else if (currentTraningTask.type == TRANING_TASK.ENEMY) {
				for (int i=0; i<activePlayers.Length; i++) {
					MonoPlayer player = activePlayers[i];

					// The first spawned AI found dead completes the task. Its controller is
					// disabled so it stays out of play until the SUCCESS step re-enables every AI.
					if (player.IsAI() && player.IsSpawned() && player.IsDead()) {
						currentTraningTask = null;
						
						traningTaskCompleteTime = Time.time + 1;

						player.GetPlayerController().Disable(true);

						break;
					}
				}
			}
			else if (currentTraningTask.type == TRANING_TASK.TARGETING) {
				// Once per run, the first spawned AI has its AI turned off, so the player can
				// practise locking on to a still target. Having any look target completes the
				// task.
				if (!traningAiDisabled) {
					for (int i = 0; i < activePlayers.Length; i++) {
						MonoPlayer player = activePlayers [i];
					
						if (player.IsAI () && player.IsSpawned ()) {
							traningAiDisabled = true;
							player.GetPlayerController ().EnableAi (false);

							break;
						}
					}
				}

				// No null check is needed: PlayerThink is called only when currentPlayer is set.
				if (currentPlayer.GetPlayerController().GetLookTarget() != null) {
					currentTraningTask = null;

					traningTaskCompleteTime = Time.time + 1;
				}
			}
			else if (currentTraningTask.type == TRANING_TASK.INVENTORY) {
				// Two steps across frames: first the battle inventory must be seen open, then seen
				// closed again.
				if (!traningInventoryShowed && @global.messageBoxController.battleInventory.gameObject.activeSelf) {
					traningInventoryShowed = true;
				}
				else if (traningInventoryShowed && !@global.messageBoxController.battleInventory.gameObject.activeSelf) {
					currentTraningTask = null;

					traningTaskCompleteTime = Time.time + 0.5f;
				}
			}
		}

		// A new task starts only when none is running, the post-completion delay has passed and
		// tasks remain.
		if (traningTasks.Count > 0 && currentTraningTask == null && traningTaskCompleteTime <= Time.time) {
			TraningTask task = (TraningTask)traningTasks.Peek();

			// messageShow stops a finished task that still sits at the queue front, waiting for
			// HideMessageBox to dequeue it, from being shown a second time.
			if (task != null && !task.messageShow) {
				task.messageShow = true;

				currentTraningTask = task;

				// The message body is Text1, with Text2 and Text3 appended after blank lines when
				// their keys are localized. For example, "A", "B" and a missing Text3 give
				// "A\n\nB".
				string text = LocalizationController.GetText (string.Format ("Traning.{0}.Text1", task.title));

				string text2 = LocalizationController.GetText (string.Format ("Traning.{0}.Text2", task.title));

				string text3 = LocalizationController.GetText (string.Format ("Traning.{0}.Text3", task.title));

				if (text2 != Utils.UNKNOWN_LOCALIZATION_TEXT) {
					text = string.Format("{0}\n\n{1}", text, text2);
				}

				if (text3 != Utils.UNKNOWN_LOCALIZATION_TEXT) {
					text = string.Format("{0}\n\n{1}", text, text3);
				}

				string header = string.Format ("Traning.{0}.Header", task.title);

				@global.messageBoxController.ShowTraning (LocalizationController.GetText (header), text);

				// The hint line is hidden while the box is open; HideMessageBox fills it with the
				// task's Main text afterwards.
				ShowTraningTaskText (string.Empty);
			}
		}
	}

	public void HideMessageBox()
	{
		PlayButtonClickSound ();

		// Closing the box re-locks the cursor for gameplay.
		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.Locked;

		// Removes the task just shown from the queue front. The current task stays set so its
		// completion is still watched.
		traningTasks.Dequeue();

		if (currentTraningTask.type == TRANING_TASK.TARGETING) {
			// The bot count is set to 1 and one quest bot is spawned for the task to act on, when
			// the quest supplies a bot index.
			networkController.botCount = 1;

			int questBotIndex = @global.gameController.GetCurrentQuestBotIndex();

			if (questBotIndex >= 0) {
				AddBot(questBotIndex);
			}
		}
		else if (currentTraningTask.type == TRANING_TASK.ENEMY) {
			networkController.botCount = 1;
			
			int questBotIndex = @global.gameController.GetCurrentQuestBotIndex();
			
			if (questBotIndex >= 0) {
				AddBot(questBotIndex);
			}
		}
		else if (currentTraningTask.type == TRANING_TASK.SUCCESS) {
			// The SUCCESS step re-enables every AI controller and clears the current task, so no
			// hint is shown and the next task may start at once.
			for (int i=0; i<activePlayers.Length; i++) {
				MonoPlayer player = activePlayers[i];

				if (player.IsAI()) {
					player.GetPlayerController().Disable(false);

					currentTraningTask = null;
					traningTaskCompleteTime = 0;
				}
			}
		}

		@global.messageBoxController.HideAll();

		// For a task that is still running, shows its "Traning.<title>.Main" hint.
		if (currentTraningTask != null) {
			string nextMessage = string.Format("Traning.{0}.Main", currentTraningTask.title);
			ShowTraningTaskText(LocalizationController.GetText(nextMessage));
		}
	}

	public bool IsMessageBoxShowed()
	{
		return @global.messageBoxController.IsMessageBoxShowed ();
	}
	
	/**
	 * Add sound
	 */
	public void AddSound(Vector3 position, SOUND_PRIORITY_TYPE priority, float radius, MonoPlayer owner)
	{
		// Only a client for which IsMyRoom() holds records sounds, so only that client's AI hears
		// them. NONE priority is ignored.
		if (!networkController.IsMyRoom()) {
			return;
		}
		if (priority != SOUND_PRIORITY_TYPE.NONE) {
			VirtualSound virtualSound = new VirtualSound();

			virtualSound.position = position;
			// Each sound lives one second. Because enqueue times only grow, each queue stays
			// ordered by expiry.
			virtualSound.time = Time.time + 1;
			virtualSound.radius = radius;

			virtualSound.owner = owner;
			
			// ownerIsPlayer is true only when an owner is given. Sounds with no owner are accepted
			// by every listener in GetNearestSound.
			if (owner != null) {
				virtualSound.ownerIsPlayer = true;
			}

			if (priority == SOUND_PRIORITY_TYPE.HIGH) {
				highPriorityVirtualSounds.Enqueue(virtualSound);
			}
			else if (priority == SOUND_PRIORITY_TYPE.MEDIUM) {
				mediumPriorityVirtualSounds.Enqueue(virtualSound);
			}
			else {
				// Any priority other than HIGH or MEDIUM goes to the low queue.
				lowPriorityVirtualSounds.Enqueue(virtualSound);
			}
		}
	}
	
	private void VirtualSoundsThink()
	{
		// Only the front entry of each queue is checked, which is enough because entries expire in
		// queue order. At most one entry per queue is removed per frame, so a burst drains over
		// several frames.
		if (!networkController.IsMyRoom()) {
			return;
		}
		if (highPriorityVirtualSounds.Count > 0) {
			VirtualSound virtualSound = (VirtualSound)highPriorityVirtualSounds.Peek();
			
			if (virtualSound.time < Time.time) {
				highPriorityVirtualSounds.Dequeue();
			}
		}
		
		if (mediumPriorityVirtualSounds.Count > 0) {
			VirtualSound virtualSound = (VirtualSound)mediumPriorityVirtualSounds.Peek();
			
			if (virtualSound.time < Time.time) {
				mediumPriorityVirtualSounds.Dequeue();
			}
		}
		
		if (lowPriorityVirtualSounds.Count > 0) {
			VirtualSound virtualSound = (VirtualSound)lowPriorityVirtualSounds.Peek();
			
			if (virtualSound.time < Time.time) {
				lowPriorityVirtualSounds.Dequeue();
			}
		}
	}

	/**
	 * Get nearest sound
	 */
	public Vector3 GetNearestSound(Vector3 vecListener, SOUND_PRIORITY_TYPE priority, float hearRadius, MonoPlayer me)
	{
		// 99999 is the "nothing found" distance for each priority tier.
		float 	min 			= 99999;
		float 	min2 			= 99999;
		float 	min3 			= 99999;
		Vector3 minPosition 	= Vector3.zero;
		Vector3 minPosition2 	= Vector3.zero;
		Vector3 minPosition3 	= Vector3.zero;
		
		float 	currentDistance	= 0;
		
		RaycastHit hit;
		
		// Layers in Utils.SIGHT_IGNORE_LAYERS do not block hearing.
		int sightMask 			= ~Utils.SIGHT_IGNORE_LAYERS;
		
		Vector3 direction 		= Vector3.zero;
		Vector3 point 			= Vector3.zero;
		
		// Check priority	
		foreach(VirtualSound virtualSound in highPriorityVirtualSounds) {
			// Don't listen your own sounds
			if ((virtualSound.owner != null && virtualSound.ownerIsPlayer && virtualSound.owner != me && !me.IsTeammate (virtualSound.owner)) || (virtualSound.owner == null && !virtualSound.ownerIsPlayer)) {
				// This filter accepts sounds from other players who are not teammates, and
				// ownerless non-player sounds. The listener's own sounds and teammates' sounds are
				// skipped.
				point 				= virtualSound.position;
				
				currentDistance		= Vector3.Distance(vecListener, point);
				
				// A listener outside the sound's radius hears it at the radius edge nearest to it.
				// For example, with the listener at the origin, the sound at (10,0,0) and radius
				// 4, the distance becomes 6 and the point becomes (6,0,0). Inside the radius, the
				// source point and true distance are used.
				if (currentDistance > virtualSound.radius) {
					// Calculate sound point.
					direction 		= virtualSound.position - vecListener;
					direction.Normalize();
					
					currentDistance = Mathf.Abs(currentDistance - virtualSound.radius);
					
					point 			= vecListener + (direction * currentDistance);
				}
				
				// If out of scope do nothing
				if (currentDistance < hearRadius) {
					// If point is out of walls and nearest to me
					if (!Physics.Linecast(vecListener, point, out hit, sightMask) && currentDistance < min) {
						min 		= currentDistance;
						minPosition = point;
					}		
				}
			}
		}
		
		// Check middle and low calculate only for leas clevers
		if (priority == SOUND_PRIORITY_TYPE.MEDIUM || priority == SOUND_PRIORITY_TYPE.LOW) {
			foreach(VirtualSound virtualSound in mediumPriorityVirtualSounds) {
				// Here only the listener's own sounds are skipped; unlike the high queue,
				// teammates are not excluded.
				if ((virtualSound.owner != null && virtualSound.ownerIsPlayer && virtualSound.owner != me) || (virtualSound.owner == null && !virtualSound.ownerIsPlayer)) {
					point 				= virtualSound.position;
					
					currentDistance		= Vector3.Distance(vecListener, point);
					
					if (currentDistance > virtualSound.radius) {
						// Calculate sound point.
						direction 		= virtualSound.position - vecListener;
						direction.Normalize();
						
						currentDistance = Mathf.Abs(currentDistance - virtualSound.radius);
						
						point 			= vecListener + (direction * currentDistance);
					}
					
					// If out of scope do nothing
					if (currentDistance < hearRadius) {
						// If point is out of walls and nearest to me
						if (!Physics.Linecast(vecListener, point, out hit, sightMask) && currentDistance < min2) {
							min2 		= currentDistance;
							minPosition2 = point;
						}		
					}
				}
			}
		}
		
		// The low queue is scanned when the priority compares at or below LOW in the enum's order.
		if (priority <= SOUND_PRIORITY_TYPE.LOW) {
			foreach(VirtualSound virtualSound in lowPriorityVirtualSounds) {
				if ((virtualSound.owner != null && virtualSound.ownerIsPlayer && virtualSound.owner != me) || (virtualSound.owner == null && !virtualSound.ownerIsPlayer)) {
					point 				= virtualSound.position;
					
					currentDistance		= Vector3.Distance(vecListener, point);
					
					if (currentDistance > virtualSound.radius) {
						// Calculate sound point.
						direction 		= virtualSound.position - vecListener;
						direction.Normalize();
						
						currentDistance = Mathf.Abs(currentDistance - virtualSound.radius);
						
						point 			= vecListener + (direction * currentDistance);
					}
					
					// If out of scope do nothing
					if (currentDistance < hearRadius) {
						// If point is out of walls and nearest to me
						if (!Physics.Linecast(vecListener, point, out hit, sightMask) && currentDistance < min3) {
							min3 		= currentDistance;
							minPosition3 = point;
						}		
					}
				}
			}
		}
		
		// Vector3.zero means "none found", so a heard point exactly at the world origin counts as
		// nothing. When only one tier found something, that tier wins.
		if (minPosition != Vector3.zero && minPosition2 == Vector3.zero && minPosition3 == Vector3.zero) {
			return minPosition;
		}
		
		if (minPosition == Vector3.zero && minPosition2 != Vector3.zero && minPosition3 == Vector3.zero) {
			return minPosition2;
		}
		
		if (minPosition == Vector3.zero && minPosition2 == Vector3.zero && minPosition3 != Vector3.zero) {
			return minPosition3;
		}
		
		// With both high and medium found, low is ignored. High wins unless medium is more than 2
		// units closer: min 10 and min2 7 return medium, while min 10 and min2 9 return high.
		if (minPosition != Vector3.zero && minPosition2 != Vector3.zero) {
			if (min < min2) {
				return minPosition;
			}
			else if (Mathf.Abs(min - min2) > 2) {
				return minPosition2;
			}
			else {
				return minPosition;
			}
		}

		// High beats low whenever medium found nothing.
		if (minPosition != Vector3.zero && minPosition2 == Vector3.zero && minPosition3 != Vector3.zero) {
			return minPosition;
		}

		// Medium beats low unless low is more than 3 units closer. For example, min2 8 and min3 4
		// return low.
		if (minPosition == Vector3.zero && minPosition2 != Vector3.zero && minPosition3 != Vector3.zero) {
			if (min2 < min3) {
				return minPosition2;
			}
			else if (Mathf.Abs(min2 - min3) > 3) {
				return minPosition3;
			}
			else {
				return minPosition2;
			}
		}
		
		return Vector3.zero;
	}

	public bool InstantiatePlayer()
	{
		User user = @global.gameController.GetDBUser ();

		ObscuredTypes.ObscuredInt currentSkin = user.GetSkinValue ();

		List<Sklad> items = @global.gameController.GetUserItemsList ();

		ObscuredTypes.ObscuredInt userLevel = @global.gameController.GetUserLevel ();

		// Every owned item whose required level exceeds the user's level is reported through
		// SendLogicCheatMetric. The metric string carries the item's DB id, its level and the
		// user's level, and spawning continues.
		for (int i = 0; i < items.Count; i++) {
			UserItemPrefab userItem = @global.gameController.GetUserItemDataById (items [i].item.GetId ());

			if (userItem != null && userItem.level > userLevel) {
				string itemCheatStr = string.Format ("Lc_il_{0}_{1}_{2}", userItem.DBid, userItem.level, userLevel);

				@global.gameController.SendLogicCheatMetric (itemCheatStr);
			}
		}

		// A skin above the user's level is reported and the character is reset to "0" before
		// spawning, and skin 0 is the one sent.
		if (userLevel < @global.gameController.GetLevelForSkin((CHARACTER)(int)currentSkin)) {
			string skinCheatStr = string.Format ("Lc_sk_{0}_{1}", @global.gameController.GetLevelForSkin((CHARACTER)(int)currentSkin), userLevel);

			@global.gameController.SendMemoryCheatMetric (skinCheatStr);

			@global.gameController.GetDBUser ().SelectCharacter((ObscuredTypes.ObscuredString)"0");
			currentSkin = 0;
		}

		// The view ID belongs to the local player. AllBuffered makes Photon replay the spawn to
		// clients that join later, and -1 as bot index marks the local human.
		int id			= PhotonNetwork.AllocateViewID();

		photonView.RPC(
			"CallSpawnPlayer", PhotonTargets.AllBuffered, 
			-1, 
			playerTempSpawnPosition.position, 
			playerTempSpawnPosition.rotation, 
			id, 
			(int)currentSkin, 
			PhotonNetwork.player,
			3.0f);

		// Always returns true once the RPC is sent.
		return true;
	}

	/**
	 * Auto balancer sets right bots count
	 */
	public void BotAutoBalance()
	{
		int i 	= 0;
		// Read before the early return, and used only on the non-quest path.
		int botCount = networkController.GetRoomBotCount ();

		// Skipped unless IsMyRoom() holds, while the menu is loading, and during training.
		if (!networkController.IsMyRoom() || @global.gameController.IsLoadingMenuLevel () || networkController.isTraning) {
			return;
		}

		if (@global.gameController.GetCurrentQuest() != null) {
			// In a quest, one quest bot is added on every call that gets here. In team deathmatch
			// this waits until the local player has picked a team.
			if (networkController.gameMode != GAME_MODE.TEAM_DEATHMATCH || (currentPlayer != null && currentPlayer.GetStats().team != TEAM.NONE)) {
				int index = @global.gameController.GetCurrentQuestBotIndex ();

				if (index >= 0) {
					AddBot (index);
				}
			}
		}
		else {
			ArrayList	bots			= new ArrayList();

			// A fresh search rather than activePlayers, so players spawned since the last recalc
			// are counted.
			MonoPlayer[] players	= (MonoPlayer[])FindObjectsOfType(typeof(MonoPlayer));
		
			i 						= 0;
		
			for (; i<players.Length; i++) {
				MonoPlayer player = players[i];
			
				if (player.IsAI()) {
					bots.Add(player);
				}
			}

			// Reduce bot count
			if (players.Length > networkController.GetMaxPlayerCount()) {
				if (bots.Count > 0) {
					int dropCount = players.Length - networkController.GetMaxPlayerCount();
				
					i = 0;
					for (; i<dropCount; i++) {
						if (i < bots.Count) {
							Debug.Log("Remove bot: " + ((MonoPlayer)bots[i]).transform.name);
	
							MonoPlayer bot = (MonoPlayer)bots[i];

							// Other clients are told to destroy the bot, and then the local copy
							// is destroyed.
							bot.GetPhotonView().RPC("CallDestroy", PhotonTargets.Others);

							Destroy(bot.gameObject);
						}
						else {
							break;
						}
					}
				}
			}
			// Add more bots
			else if (bots.Count < botCount && players.Length < networkController.GetMaxPlayerCount()) {
				// i still holds players.Length from the counting loop, so that count becomes the
				// bot index: with 3 players, AddBot(3). One bot is added per call, so reaching
				// botCount takes repeated balances.
				AddBot (i);
			}
		}
	}

	private void AddBot(int i) {
		// GetQuestBotByIndex must return a bot for this index, because Generate is called on it
		// directly.
		QuestBot bot = @global.gameController.GetQuestBotByIndex (i);
		bot.Generate();

		// A scene view ID and PhotonTargets.All are used, which is not buffered. Late joiners get
		// bots through PlayerConnected instead.
		int viewId = PhotonNetwork.AllocateSceneViewID ();

		// Bots spawn at Utils.botSpawnPosition with the temp spawn rotation. The respawn delay
		// grows with the index: index 2 gives 3 + 3 = 6 seconds.
		photonView.RPC (
			"CallSpawnPlayer", PhotonTargets.All, 
			i,
			Utils.botSpawnPosition, 
			playerTempSpawnPosition.rotation, 
			viewId, 
			bot.GetSkin(), 
			PhotonNetwork.player,
			3.0f + (float)(i+1)
		);
	}

	/**
	 * Refresh 
	 */
	public void BotAutoRefresh()
	{
		// Switches sensors on for every AI player currently in the scene.
		MonoPlayer[] players	= (MonoPlayer[])FindObjectsOfType(typeof(MonoPlayer));
		
		foreach(MonoPlayer player in players) {
			if (player.IsAI()) {
				player.SetSensorsState(true);
			}
		}
	}

	public MonoPlayer GetCurrentPlayer()
	{
		return currentPlayer;
	}
	
	public void SetCurrentPlayer(MonoPlayer player)
	{
		// Several methods, such as ShowUserBattleInterface, SelectTeam and the team stats getters,
		// use currentPlayer without checking it, so it must be set before they run.
		currentPlayer = player;
	}

	/**
	 * Add dropped money to the list
	 */
	public void AddDroppedMoney(MoneyDropped money)
	{
		droppedMoneyList.Add(money);
	}

	/**
	 * Drop random money coins
	 */
	public void DropMoney(Vector3 position, int ownerId)
	{
		// Does nothing when no coins are registered.
		if (droppedMoneyList.Count <= 0) {
			return;
		}

		for(int i=0; i<droppedMoneyList.Count; i++) {
			// A coin resting at Utils.moneySpawnPosition is treated as available and dropped
			// first. Unity's Vector3 == allows tiny float differences.
			if (droppedMoneyList[i].transform.position == Utils.moneySpawnPosition) {
				droppedMoneyList[i].Drop(position, ownerId);

				return;
			}
		}

		// With no coin available, the first registered coin is moved to the new drop point.
		droppedMoneyList[0].Drop(position, ownerId);
	}

	public BloodPool SpawnBloodPool(BLOOD_TYPE type)
	{
		BloodPool pool = null;

		// First choice is a free pool, reactivated and moved to the active list.
		if (freeBloodPoolList.Count > 0) {
			pool = freeBloodPoolList[0];
			
			pool.gameObject.SetActive(true);
		
			freeBloodPoolList.Remove(pool);
			
			activeBloodPoolList.Add(pool);
		}
		else if (activeBloodPoolList.Count + freeBloodPoolList.Count < Utils.MAX_BLOOD_POOL) {
			Transform bloodPoolPrefab = @global.gameController.bloodPool;
			
			// The prefab is instantiated at this controller's position, and the BloodPool
			// component is found in its children.
			Transform bloodPoolParticle = (Transform)Instantiate(bloodPoolPrefab, transform.position, Quaternion.identity);

			pool = bloodPoolParticle.GetComponentInChildren<BloodPool>();
			
			activeBloodPoolList.Add (pool);
		}
		else {
			// At the cap, the oldest active pool is reused and moved to the end of the list,
			// becoming the newest.
			pool = activeBloodPoolList[0];
			
			activeBloodPoolList.Remove(pool);
			
			activeBloodPoolList.Add(pool);
		}

		// The BloodPool must sit under a parent object. That parent is made a scene root and
		// scaled to 0.03 on every spawn, including reuse.
		pool.transform.parent.parent 				= null;
		pool.transform.parent.localScale 			= new Vector3(0.03f, 0.03f, 0.03f);

		return pool;
	}

	public void RemoveBloodPool(BloodPool bloodPool)
	{
		// Call once per pool: a second call would add the same pool to the free list again.
		bloodPool.gameObject.SetActive(false);
		
		activeBloodPoolList.Remove(bloodPool);
		
		freeBloodPoolList.Add(bloodPool);
	}

	/**
	 * Player added
	 */
	public void PlayerConnected(PhotonPlayer newPlayer)
	{
		// If main AI then send stats for connected user
		AddStatusText (string.Format ("{0} {1}", newPlayer.name, LocalizationController.GetText ("Connected")), Color.cyan);

		// Only players this client owns are sent. Owned AI players are re-spawned on the newcomer
		// with their existing view ID, skin and respawn delay. The local human needs no spawn RPC
		// here, because its AllBuffered spawn already replays.
		foreach(MonoPlayer player in activePlayers) {
			if (player.IsMine()) {
				if (player.IsAI()) {
					photonView.RPC("CallSpawnPlayer", newPlayer, 
			               0, 
						   player.transform.position, 
						   player.transform.rotation, 
						   player.GetPhotonView().viewID, 
						   (int)player.GetSkin(), 
					       PhotonNetwork.player,
						   player.GetRespawnDelay());
				}

				// Send params for connected player
				player.SendStats(newPlayer);
				// After the spawn, the newcomer receives the player's stats and params, then the
				// current weapon, shield and helmet.
				player.SendParams(newPlayer);

				PhotonView view = player.GetPhotonView();
				if (view != null) {
					view.RPC("CallSwitchToWeapon", newPlayer, player.GetCurrentWeaponId());

					// A negative shield or helmet id means none is equipped, and no RPC is sent
					// for it.
					if (player.GetCurrentShieldId() >= 0) {
						view.RPC("CallSwitchToShield", newPlayer, player.GetCurrentShieldId(), player.GetCurrentShieldHealth(), player.IsShieldOn());
					}

					if (player.GetCurrentHelmetId() >= 0) {
						view.RPC("CallAutoActivateItem", newPlayer, player.GetCurrentHelmetId());
					}
				}
			}
		}
	
		// Coin state is sent only when IsMyRoom() holds. The four-argument CallSpawnMoney uses the
		// owner id and disabled flag and ignores the position.
		if (networkController.IsMyRoom()) {
			MoneyDropped[] drops = (MoneyDropped[])FindObjectsOfType(typeof(MoneyDropped));
			
			foreach(MoneyDropped drop in drops) {
				photonView.RPC("CallSpawnMoney", newPlayer, 
			               drop.GetPhotonView().viewID, 
							 transform.position, 
							 drop.GetOwnerId(), 
							 drop.IsDisabled());
			}
		}
	}

	public StatusText AddStatusText(string text, Color color)
	{
		StatusText statusText		= new StatusText();

		statusText.text				= text;

		// Each line shows for five seconds.
		statusText.time				= Time.time + 5;

		statusText.color			= color;
		
		statusTextQueue.Enqueue(statusText);
		
		// Above five entries the oldest is dropped, so a sixth message pushes out the first.
		if (statusTextQueue.Count > 5) {
			statusTextQueue.Dequeue();
		}

		UpdateStatusTextUI ();

		// The entry is returned so chat can share the same object.
		return statusText;
	}

	private void UpdateStatusText()
	{
		// Only the front entry is checked each frame, which matches the insertion order of the
		// expiry times.
		if (statusTextQueue.Count > 0) {
			StatusText text				= (StatusText)statusTextQueue.Peek();
			
			if (text != null && text.time < Time.time) {
				statusTextQueue.Dequeue();

				UpdateStatusTextUI ();
			}
		}
	}

	private void DrawStatusText()
	{
		int yPos = 0;
		
		foreach(StatusText text in statusTextQueue) {
			statusFont.normal.textColor = text.color;
			
			// Lines are drawn in a 190-pixel column at the right edge, one 20-pixel row each,
			// oldest at the top.
			GUI.Label(new Rect(Screen.width - 190, yPos, 190, 20), text.text, statusFont);
			
			yPos += 20;
		}
	}

	private void UpdateStatusTextUI()
	{
		// Update text ui
		int i = 0;
		// Status lines are filled in queue order, oldest first, until the available UI lines run
		// out.
		foreach(StatusText text in statusTextQueue) {
			if (i < statusMessages.Length) {
				string t = text.text;

				// Text longer than 29 characters is cut to 29 and "..." is appended, so a
				// 35-character message shows as 32 characters.
				if (t.Length > 29) {
					t = string.Format("{0}...", t.Substring(0, 29));
				}

				statusMessages[i].text = t;

				statusMessages[i].color = text.color;

				statusMessages[i].gameObject.SetActive(true);

				i++;
			}
		}

		// Leftover lines are hidden so expired text does not linger.
		if (i < statusMessages.Length) {
			for (int j=i; j<statusMessages.Length; j++) {
				statusMessages[j].gameObject.SetActive(false);
			}
		}
	}
	
	public bool IsChatEnabled()
	{
		return chatEnabled;
	}

	public void SendChatMessage(string chatMessage)
	{
		// The message is prefixed with the Photon owner's name. PhotonTargets.Others excludes the
		// sender, so the line is added locally as well.
		if (currentPlayer.GetPhotonView() != null) {
			string message	= string.Format("{0}: {1}", currentPlayer.GetPhotonView().owner.name, chatMessage);

			photonView.RPC("CallSendChatMessage", PhotonTargets.Others, message, currentPlayer.GetUserIconName());

			AddChatMessage(message, currentPlayer.GetUserIconName());
		}
	}

	public void AddChatMessage(string message, string icon)
	{
		AddChatMessage(message, Color.green, icon);
	}
	
	private void AddChatMessage(string message, Color color, string icon)
	{
		// Chat also appears in the status feed for five seconds.
		StatusText text		= AddStatusText (message, color);
		
		chatMessages.Enqueue(text);
		
		// Only the last ten chat entries are kept for the chat panel.
		if (chatMessages.Count > 10) {
			chatMessages.Dequeue();
		}

		// Update chat UI
		@global.messageBoxController.chat.UpdateStatusTextUI ();
	}

	public Queue GetChatMessages()
	{
		return chatMessages;
	}

	private void DrawChatText()
	{
		// Rows are drawn upward from 60 pixels above the bottom edge, 20 pixels apart. Nothing is
		// drawn while chat input is open.
		int yPos 					= Screen.height - 60;

		if (chatEnabled) {
			return;
		}
		
		foreach(StatusText text in chatTextQueue) {
			int xPos = 10;
			
			statusFont.normal.textColor = text.color;
			
			GUI.Label(new Rect(xPos, yPos, Screen.width - 20, 20), text.text, statusFont);

			yPos -= 20;
		}
	}
	
	private void UpdateChatText()
	{
		if (chatTextQueue.Count > 0) {
			StatusText text				= (StatusText)chatTextQueue.Peek();
			
			if (text != null && text.time < Time.time) {
				chatTextQueue.Dequeue();
			}
		}
	}

	private void DrawRoundStats()
	{
		// The start row leaves space for one 20-pixel row per player; team deathmatch moves it up
		// 100 more for the team table.
		int yPos 					= Screen.height - 40 - (activePlayers.Length * 20);
		int i						= 0;

		if (currentPlayer == null) {
			return;
		}

		GAME_MODE mode				= networkController.GetRoomGameMode();

		if (mode == GAME_MODE.TEAM_DEATHMATCH) {
			yPos -= 100;
		}

		statusFont.normal.textColor = Color.cyan;

		float xPos					= 300;

		// delta depends on the gameController.isVK flag: 120 when it is set, 140 otherwise.
		float delta					= @global.gameController.isVK ? 120 : 140;

		GUI.Label(new Rect(xPos, yPos - 20, 150, 20), LocalizationController.GetText("Top.Players"), statusFont);
		GUI.Label(new Rect(xPos + delta, yPos - 20, 150, 20), LocalizationController.GetText("Kills"), statusFont);
		GUI.Label(new Rect(530, yPos - 20, 150, 20), LocalizationController.GetText("Deaths"), statusFont);
		GUI.Label(new Rect(620, yPos - 20, 150, 20), LocalizationController.GetText("Item.Abs.ma"), statusFont);
		GUI.Label(new Rect(700, yPos - 20, 150, 20), LocalizationController.GetText("Ping"), statusFont);

		i = 1;
		foreach(STATS_DATA statsData in roundStats) {
			if (networkController.GetRoomGameMode() == GAME_MODE.TEAM_DEATHMATCH) {
				statusFont.normal.textColor = statsData.GetTeamColor();
			}

			string userIconName = string.Empty;

			float dopWidth		= 0f;

			// Icons are drawn left of the name at fixed offsets of 70, 30 or 90. dopWidth is reset
			// afterwards, so the name position ignores them.
			if (statsData.vip) {
				dopWidth = 70f;

				GUI.skin = @global.gameController.buttonFullSkin;

				GUI.Box(new Rect(xPos - dopWidth, yPos-3, 36, 20), @global.gameController.vipTexture);

				GUI.skin = null;
			}

			if (statsData.userIcon != null) {
				dopWidth = 30f;

				GUI.skin = @global.gameController.buttonFullSkin;

				GUI.Box(new Rect(xPos - dopWidth, yPos-3, 24, 20), statsData.userIcon);

				GUI.skin = null;
			}

			if (@global.gameController.chatBannedTexture != null && statsData.chatBanned) {
				dopWidth = 90f;

				GUI.skin = @global.gameController.buttonFullSkin;

				GUI.Box(new Rect(xPos - dopWidth, yPos-3, 24, 20), @global.gameController.chatBannedTexture);

				GUI.skin = null;
			}

			dopWidth = 0f;

			// The local player's row is marked ">" and shifted 8 pixels left.
			if (currentPlayer.GetPhotonView() != null && statsData.photonId == currentPlayer.GetPhotonView().viewID) {
				userIconName = ">";

				dopWidth = 8;
			}

			GUI.Label(new Rect(xPos - dopWidth, yPos, 150, 20), string.Format("{0} {1}. {2}", userIconName, i, statsData.name), statusFont);
			GUI.Label(new Rect(450, yPos, 100, 20), string.Format("{0}", statsData.kills), statusFont);
			GUI.Label(new Rect(550, yPos, 100, 20), string.Format("{0}", statsData.deaths), statusFont);
			GUI.Label(new Rect(650, yPos, 100, 20), string.Format("{0}", statsData.money), statusFont);
			GUI.Label(new Rect(710, yPos, 100, 20), string.Format("{0}", statsData.ping), statusFont);
			
			yPos += 20;

			i++;
		}

		yPos += 40;

		if (mode == GAME_MODE.TEAM_DEATHMATCH) {
			statusFont.normal.textColor = Color.cyan;

			GUI.Label(new Rect(xPos, yPos, 150, 20), LocalizationController.GetText("Top.Teams"), statusFont);
			GUI.Label(new Rect(420, yPos, 150, 20), LocalizationController.GetText("Kills"), statusFont);
			GUI.Label(new Rect(520, yPos, 150, 20), LocalizationController.GetText("Deaths"), statusFont);
			GUI.Label(new Rect(620, yPos, 150, 20), LocalizationController.GetText("Item.Abs.ma"), statusFont);
			
			yPos += 20;

			i = 1;
			foreach(STATS_DATA statsData in teamRoundStats) {
				string userIconName = string.Empty;
				float dopWidth = 0f;
				
				if (statsData.team == currentPlayer.GetStats().team) {
					userIconName = ">";
					dopWidth = 8;
				}

				statusFont.normal.textColor = statsData.GetTeamColor();
				
				GUI.Label(new Rect(xPos - dopWidth, yPos, 150, 20), string.Format("{0} {1}. {2}", userIconName, i, statsData.name), statusFont);
				GUI.Label(new Rect(450, yPos, 100, 20), string.Format("{0}", statsData.kills), statusFont);
				GUI.Label(new Rect(550, yPos, 100, 20), string.Format("{0}", statsData.deaths), statusFont);
				GUI.Label(new Rect(650, yPos, 100, 20), string.Format("{0}", statsData.money), statusFont);
				
				yPos += 20;
				
				i++;
			}
		}
	}

	/**
	 * Re-order players
	 */
	public class StatsComparer : IComparer
	{
		/// <summary>
		/// Orders by kills descending, then by kill-death difference descending. The keys are
		/// zero-padded to five and six digits so a string compare matches numeric order; 99999 plus
		/// the difference keeps it positive. Example: kills 3, deaths 1 gives "00003.100001"; kills
		/// 3, deaths 2 gives "00003.100000", so the first sorts ahead. The result is negated so
		/// higher keys come first.
		/// </summary>
		int IComparer.Compare(System.Object obj1, System.Object obj2)
		{
			STATS_DATA data = (STATS_DATA)obj1;

			// Padding only holds while kills stay within 0..99999 and the difference within
			// -99999..99999.
			string idx1 = string.Format("{0:00000}.{1:000000}", data.kills, 99999 + (data.kills - data.deaths));

			data = (STATS_DATA)obj2;

			string idx2 = string.Format("{0:00000}.{1:000000}", data.kills, 99999 + (data.kills - data.deaths));

			int i = idx1.CompareTo(idx2);

			if (i > 0) {
				return -1;
			}
			else if (i < 0) {
				return 1;
			}

			return 0;
		}
	}

	public void UpdateRoundStats(bool instant)
	{
		int i = 0;

		GAME_MODE mode				= networkController.GetRoomGameMode();

		if (currentPlayer == null) {
			return;
		}

		// The update is skipped while the player is alive and stats are hidden, unless instant is
		// set. It still runs whenever the player is dead.
		if (!showRoundStats && currentPlayer.GetLifeState() == Utils.STATE_ALIVE && !instant) {
			return;
		}

		// Team entries are renamed and retagged by position each call (index 0 becomes team 1,
		// index 1 team 2), which undoes the reordering from the previous sort.
		foreach(STATS_DATA teamStatsData in teamRoundStats) {
			teamStatsData.kills 		= 0;
			teamStatsData.deaths 		= 0;
	
			teamStatsData.name 			= (ObscuredTypes.ObscuredString)LocalizationController.GetText(string.Format("Team.{0}", i+1));

			teamStatsData.team 			= (TEAM)(i + 1);

			teamStatsData.money 		= 0;
			
			i++;
		}

		i = 0;
		foreach(MonoPlayer player in activePlayers) {
			STATS_DATA statsData 		= player.GetStats();
			
			// The guard covers players beyond the number of stats entries. Entries are overwritten
			// by position, so no entry stays tied to one player between calls.
			if (i < roundStats.Count) {
				STATS_DATA roundStatsData 	= (STATS_DATA)roundStats[i];

				roundStatsData.deaths 		= statsData.deaths;
				roundStatsData.kills 		= statsData.kills;
				roundStatsData.name 		= player.GetName();
				roundStatsData.photonId 	= player.GetPhotonView() != null ? player.GetPhotonView().viewID : 0;
				roundStatsData.team 		= statsData.team;
				roundStatsData.money 		= statsData.money;
				roundStatsData.vip 			= statsData.vip;
				roundStatsData.userIcon 	= player.GetUserIconTexture();
				roundStatsData.chatBanned 	= statsData.chatBanned;
				roundStatsData.dbId 		= statsData.dbId;
				roundStatsData.ping			= statsData.ping;

				if (mode == GAME_MODE.TEAM_DEATHMATCH && roundStatsData.team != TEAM.NONE) {
					// Only two team slots exist, so non-NONE team values must be 1 or 2. For
					// example, team 2 adds into index 1.
					STATS_DATA teamStatsData 	= (STATS_DATA)teamRoundStats[(int)roundStatsData.team - 1];

					teamStatsData.kills 		+= roundStatsData.kills;
					teamStatsData.deaths 		+= roundStatsData.deaths;
					teamStatsData.money 		+= roundStatsData.money;
				}

				i++;
			}
		}

		IComparer cmp = new StatsComparer();
		roundStats.Sort(cmp);
		// Both lists are ordered by StatsComparer, which puts most kills first and uses kill-death
		// difference to break ties.
		teamRoundStats.Sort (cmp);

		topStats.UpdateStats (roundStats, currentPlayer);

		if (mode == GAME_MODE.TEAM_DEATHMATCH) {
			topTeamStats.UpdateStats (teamRoundStats, currentPlayer);
		}
	}

	public void ShowRoundStats()
	{
		// Each call flips the state. The stats button, the quest panel (in a quest) and the player
		// table follow it, and the team table follows only in team deathmatch.
		showRoundStats	= !showRoundStats;

		statsImage.SetHighlighted (showRoundStats);

		if (@global.gameController.GetCurrentQuest() != null) {
			ShowQuestText(showRoundStats);
		}

		topStats.Show (showRoundStats);

		GAME_MODE mode = networkController.GetRoomGameMode();
		
		if (mode == GAME_MODE.TEAM_DEATHMATCH) {
			topTeamStats.Show(showRoundStats);
		}
	}

	public STATS_DATA GetPlayerTeamStats()
	{
		// Matches by the local player's team. With TEAM.NONE, or before UpdateRoundStats has
		// tagged the entries, it may return null.
		foreach(STATS_DATA data in teamRoundStats) {
			if (data.team == currentPlayer.GetStats().team) {
				return data;
			}
		}

		return null;
	}

	public STATS_DATA GetEnemyTeamStats()
	{
		foreach(STATS_DATA data in teamRoundStats) {
			// Returns the first entry whose team differs. With two entries that is the other team;
			// with TEAM.NONE it is the first entry.
			if (data.team != currentPlayer.GetStats().team) {
				return data;
			}
		}
		
		return null;
	}

	private void UpdateTeamSelect()
	{
		GAME_MODE mode = networkController.GetRoomGameMode();
		
		// The cursor is freed only while a team-deathmatch player has not picked a team yet.
		if (mode != GAME_MODE.TEAM_DEATHMATCH || currentPlayer == null || currentPlayer.GetStats().team != TEAM.NONE) {
			return;
		}

		Cursor.visible = true;
		Cursor.lockState = CursorLockMode.Confined;
	}

	private void DrawSelectTeam()
	{
		GAME_MODE mode = networkController.GetRoomGameMode();
		
		if (mode != GAME_MODE.TEAM_DEATHMATCH || currentPlayer == null || currentPlayer.GetStats().team != TEAM.NONE) {
			return;
		}
		
		GUI.skin 					= @global.gameController.menuSkin;
		
		// The buttons show each team's current count. Clicking one sets the team and locks the
		// cursor again.
		if (GUI.Button(new Rect(250, Screen.height / 2 - 160, 200, 50), string.Format("{0} ({1})", LocalizationController.GetText("Team.1"), GetTeamCount(TEAM.RED)))) {
			currentPlayer.SetTeam(TEAM.RED);

			Cursor.visible = false;
			Cursor.lockState = CursorLockMode.Locked;
		}
		
		if (GUI.Button(new Rect(Screen.width - 250 - 200, Screen.height / 2 - 160, 200, 50), string.Format("{0} ({1})", LocalizationController.GetText("Team.2"), GetTeamCount(TEAM.BLUE)))) {
			currentPlayer.SetTeam(TEAM.BLUE);

			Cursor.visible = false;
			Cursor.lockState = CursorLockMode.Locked;
		}
		
		GUI.skin 					= null;
	}

	public TEAM GetBestFreeTeam()
	{
		int red		= 0;
		int blue	= 0;

		foreach(MonoPlayer player in activePlayers) {
			if (player.GetStats().team == TEAM.RED) {
				red++;
			}
			else if (player.GetStats().team == TEAM.BLUE) {
				blue++;
			}
		}

		// The team with fewer players is returned; a tie picks at random. Random.Range excludes
		// its integer maximum, hence BLUE + 1. For example, red 3 and blue 2 return BLUE.
		if (red > blue) {
			return TEAM.BLUE;
		}
		else if (red < blue) {
			return TEAM.RED;
		}

		return (TEAM)(Random.Range((int)TEAM.RED, (int)TEAM.BLUE+1));
	}

	public int GetTeamCount(TEAM team)
	{
		int i		= 0;

		// Counts from the cached snapshot, so passing TEAM.NONE counts unassigned players.
		foreach(MonoPlayer player in activePlayers) {
			if (player.GetStats().team == team) {
				i++;
			}
		}

		return i;
	}
	
	/**
	 * Send Chat message
	 */
	[RPC]
	private void CallSendChatMessage(string message, string icon)
	{
		AddChatMessage(message, icon);
	}

	/**
	 * Spawn player
	 */
	[RPC]
	private void CallSpawnPlayer(int botIndex, Vector3 pos, Quaternion rot, int viewId, int skin, PhotonPlayer np, float respawnTime)
	{
		// The prefab is chosen by skin number: skin 3 loads "_PlayerPrefab3".
		Object playerPrefab = @global.gameController.GetPlayerPrefab (string.Format("_PlayerPrefab{0}", skin));

		GameObject go			= (GameObject)Instantiate(playerPrefab, pos, rot);

		MonoPlayer monoPlayer			= go.GetComponent<MonoPlayer>();
		monoPlayer.SetData(respawnTime, skin);

		// The object is created with Instantiate rather than through Photon, so the allocated view
		// ID is assigned by hand. Every client must receive the same ID.
		go.GetComponent<PhotonView>().viewID = viewId;

		monoPlayer.Init (botIndex);

		// Takes the first free name label, if one remains.
		SetNameUI (monoPlayer);
	}
	
	/**
	 * Spawn money
	 */
	[RPC]
	private void CallSpawnMoney(int viewId)
	{
		SpawnMoney(viewId);
	}
	
	/**
	 * Spawn money
	 */
	[RPC]
	private void CallSpawnMoney(int viewId, Vector3 newPosition, int ownerId, bool disabled)
	{
		// Unlike the one-argument overload, this also restores the coin's owner and its enabled
		// state.
		MoneyDropped drop = SpawnMoney(viewId);
		
		drop.ownerId 					= ownerId;
		drop.Enable ((!disabled));
	}

	/**
	 * Spawn money coin
	 */
	public MoneyDropped SpawnMoney(int viewId)
	{
		Transform moneyPrefab 						= @global.gameController.GetDroppedMoneyPrefab ();
		
		// Instantiated at the prefab's own position, and given the view ID shared by all clients.
		Transform money 							= (Transform)Instantiate(moneyPrefab);
		money.GetComponent<PhotonView>().viewID 	= viewId;
		
		MoneyDropped moneyDropped					= money.GetComponent<MoneyDropped>();
		moneyDropped.Init();

		return moneyDropped;
	}

	public Transform SpawnWeaponEffect(WEAPON_EFFECT_TYPE type)
	{
		// The first prefab of the requested type is used. Null is returned when none matches.
		foreach(WeaponEffectsPrefabs preFab in weaponEffectsPrefabs) {
			if (preFab.type == type) {
				Transform go		= (Transform)Instantiate(preFab.prefab);

				return go;
			}
		}

		return null;
	}

	/**
	 * Init UI
	 */
	private void InitUI()
	{
		// With state false, ShowUserBattleInterface does not read currentPlayer, so it is safe to
		// call before any player exists.
		ShowUserBattleInterface (false);

		lockTargetImage.gameObject.SetActive(false);

		topStats.Show (false);
		topTeamStats.Show (false);

		ShowTraningTaskText (string.Empty);

		ShowTeamSelect (false);

		waitingForRespawn.gameObject.SetActive(false);
	}

	/**
	 * Start interface
	 */
	private void StartUI()
	{
		GAME_MODE mode = networkController.GetRoomGameMode();

		// Runs once when a room first becomes available. In team deathmatch the team picker shows
		// instead of the respawn text.
		topStats.UpdateStats (roundStats, currentPlayer);
		topTeamStats.UpdateStats (teamRoundStats, currentPlayer);

		// Team deathmatch
		if (mode == GAME_MODE.TEAM_DEATHMATCH) {
			ShowTeamSelect(true);

			waitingForRespawn.gameObject.SetActive(false);

			topTeamStats.Show(true);
		}
		else {
			ShowTeamSelect(false);

			waitingForRespawn.gameObject.SetActive(true);
		}
	}

	private void UpdateUI()
	{
		// StartUI is deferred until PhotonNetwork.room exists, and startInterface makes sure it
		// runs only once.
		if (!startInterface && PhotonNetwork.room != null) {
			startInterface = true;
			StartUI ();
		}

		if (currentPlayer != null && currentPlayer.GetLifeState() == Utils.STATE_ALIVE) {
			if (!showRoundStats && topStats.gameObject.activeSelf) {
				topStats.Show(false);
				topTeamStats.Show(false);
			}

			if (waitingForRespawn.gameObject.activeSelf) {
				waitingForRespawn.gameObject.SetActive(false);
			}

			if (!showUserBattleInterface) {
				ShowUserBattleInterface (true);
			}
			// Update health bar
			int health						= currentPlayer.GetHealth();
			float newWidth					= 0;

			// The width is full width times health over start health. For example, 200 pixels at
			// start 100 and health 25 gives value 4 and width 50. Zero or negative health gives
			// zero width without dividing.
			if (health > 0) {
				float value					= ((float)currentPlayer.GetStartHealth() / (float)health);
				newWidth 					= lifeStartWidth / value;
			}

			healthBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, newWidth);

			string healthT						= LocalizationController.GetText("Profile.PersonalData.Health");

			if (currentPlayer.IsPoisoned()) {
				healthT							= string.Format ("{0} - {1}", healthT, LocalizationController.GetText ("HealthPoisoned"));
			}

			healthText.text						= healthT;

			// Update shield health
			int shieldHealth						= (int)currentPlayer.GetShieldHealth();
			if (shieldHealth > 0) {
				if (!shieldBarBorder.gameObject.activeSelf) {
					ShowShieldHealthBar(true);
				}

				// The shield bar is scaled against the health bar's full width, using the shield's
				// own start health.
				float value					= ((float)currentPlayer.GetCurrentShield().GetShieldStartHealth() / (float)shieldHealth);
				
				newWidth 					= lifeStartWidth / value;
				
				shieldBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, newWidth);
			}
			else if (shieldBarBorder.gameObject.activeSelf) {
				ShowShieldHealthBar(false);
			}
		}
		else {
			if (showUserBattleInterface) {
				ShowUserBattleInterface (false);
			}
			
			GAME_MODE mode = networkController.GetRoomGameMode();
			
			if (mode == GAME_MODE.TEAM_DEATHMATCH) {
				// In team deathmatch, the waiting text appears only once a team is picked. The
				// stats tables stay hidden during training.
				if (currentPlayer != null && currentPlayer.GetStats().team != TEAM.NONE) {
					if (!waitingForRespawn.gameObject.activeSelf) {
						waitingForRespawn.gameObject.SetActive(true);
					}
				}

				if (!topTeamStats.gameObject.activeSelf && currentPlayer != null && !networkController.isTraning) {
					topTeamStats.Show(true);
				}
			}
			else if (!waitingForRespawn.gameObject.activeSelf) {
				waitingForRespawn.gameObject.SetActive(true);
			}

			if (!topStats.gameObject.activeSelf && currentPlayer != null && !networkController.isTraning) {
				topStats.Show(true);
			}
		}
	}

	public void ShowUserBattleInterface(bool state)
	{
		showUserBattleInterface 		= state;

		healthBarBorder.gameObject.SetActive (state);
		healthBar.gameObject.SetActive (state);
		healthText.gameObject.SetActive (state);

		if (state) {
			// With state true, currentPlayer must be set, because its shield health decides
			// whether the shield bar shows.
			if ((int)currentPlayer.GetShieldHealth() > 0) {
				ShowShieldHealthBar(true);
			}
			else {
				ShowShieldHealthBar(false);
			}
		}
		else {
			ShowShieldHealthBar(false);
		}

		moveImageBackground.gameObject.SetActive (state);
		attackImage.gameObject.SetActive (state);
		// The stats button stays hidden throughout training.
		statsImage.gameObject.SetActive (networkController.isTraning ? false : state);
		inventoryImage.gameObject.SetActive (state);
	}

	public void ShowShieldHealthBar(bool state)
	{
		shieldBarBorder.gameObject.SetActive (state);
		shieldBar.gameObject.SetActive (state);
		shieldText.gameObject.SetActive (state);
		// The block control is visible only while a shield bar is shown.
		blockImage.gameObject.SetActive (state);
	}

	public void ShowTeamSelect(bool state)
	{
		teamSelectText.gameObject.SetActive (state);
		redTeamButton.gameObject.SetActive (state);
		blueTeamButton.gameObject.SetActive (state);
	}

	public void OnSelectRedTeam()
	{
		PlayButtonClickSound ();

		SelectTeam (TEAM.RED);
	}

	public void OnSelectBlueTeam()
	{
		PlayButtonClickSound ();
		
		SelectTeam (TEAM.BLUE);
	}

	public void SelectTeam(TEAM team)
	{
		// currentPlayer must be set. In a quest, picking a team also lets BotAutoBalance add the
		// quest bot.
		currentPlayer.SetTeam (team);

		ShowTeamSelect (false);

		waitingForRespawn.gameObject.SetActive (true);

		if (@global.gameController.GetCurrentQuest() != null) {
			BotAutoBalance();
		}
	}

	public bool IsTraningFinished()
	{
		// True only in training, once every queued task has been dequeued by HideMessageBox.
		return networkController.isTraning && traningTasks.Count == 0;
	}
    
	private void SetNameUI(MonoPlayer player)
	{
		// Takes the first free slot. When every slot is taken, the player gets no label.
		for (int i = 0; i < playerNameUsed.Length; i++) {
			if (!playerNameUsed[i]) {
				playerName[i].text 		= player.GetName();

				player.SetNickText(playerName[i]);

				playerNameUsed [i] = true;
				
				break;
			}
		}
	}
	
	private void UnsetNameUI(Text text)
	{
		for (int i = 0; i < playerName.Length; i++) {
			// Slots are matched by Text reference, so an unknown label leaves every slot
			// unchanged.
			if (playerName[i] == text && playerName[i] != null) {
				playerNameUsed [i] = false;
				playerName [i].text = string.Empty;
				playerName [i].gameObject.SetActive(false);
				
				break;
			}
		}
	}

	private void ShowQuestText(bool state)
	{
		Quest q 						= @global.gameController.GetCurrentQuest();

		if (q != null) {
			// Showing always applies. Hiding applies only to an unfinished quest, so a finished or
			// failed result panel stays visible.
			if (state || (!state && !q.IsFinished() && !q.failed)) {
				questText.transform.parent.gameObject.SetActive(state);
				
				if (state) {
					if (q.IsFinished ()) {
						questFailed.gameObject.SetActive (false);
						questSuccess.gameObject.SetActive (true);
					} else if (q.failed) {
						questFailed.gameObject.SetActive (true);
						questSuccess.gameObject.SetActive (false);
					} else {
						questFailed.gameObject.SetActive (false);
						questSuccess.gameObject.SetActive (false);
					}
				}
			}
		}
		else {
			questText.transform.parent.gameObject.SetActive(false);
			questFailed.gameObject.SetActive(false);
			questSuccess.gameObject.SetActive(false);
		}
	}

	public void SetQuestText(string text)
	{
		questText.text 					= text;
	}

	public void FinishQuest()
	{
		Quest q							= @global.gameController.GetCurrentQuest();
		
		if (q != null) {
			@global.audioController.PlayAudio(sndQuestSuccess, 0.5f);

			ShowQuestText (true);

			// The panel shows the finished label, the quest award and the lower-cased currency
			// name.
			questText.text 				= string.Format("{0}: {1} {2}", LocalizationController.GetText("Quest.Finished"), q.award, LocalizationController.GetText("Currency.Monets").ToLower());

			questSuccess.gameObject.SetActive(true);
		}
	}

	public void FailedQuest()
	{
		Quest q							= @global.gameController.GetCurrentQuest();
		
		if (q != null) {
			@global.audioController.PlayAudio(sndQuestFailed, 0.5f);

			ShowQuestText (true);
						
			questText.text 				= LocalizationController.GetText("Quest.Failed");
			
			questFailed.gameObject.SetActive(true);
		}
	}

	private void ShowTraningTaskText(string text)
	{
		// An empty string hides the whole hint panel; any other text shows it.
		if (text != string.Empty) {
			traningTask.text 					= text;
		
			traningTask.transform.parent.gameObject.SetActive(true);
		}
		else {
			traningTask.transform.parent.gameObject.SetActive(false);
		}
	}

	public void OnExitToMainMenu()
	{
		// The ads banner is hidden and the click sound played before disconnecting and loading the
		// menu.
		@global.gameController.ShowAdsBanner (false);
		
		PlayButtonClickSound ();

		@global.networkController.Disconnect();

		@global.gameController.LoadMenuLevel();
	}

	public void PlayButtonClickSound()
	{
		@global.audioController.PlayAudio(sndButtonClick);
	}

	public void PlayInventoryOpenSound()
	{
		@global.audioController.PlayAudio (sndInventoryOpen);
	}

	public void PlayInventoryCloseSound()
	{
		@global.audioController.PlayAudio (sndInventoryClose);
	}
}

