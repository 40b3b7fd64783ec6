using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Boomlagoon.JSON;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

using Parse;

using UnityEngine.UI;

using CodeStage.AntiCheat.Detectors;

using Grow.Highway;
using Soomla.Store;

public class GameController : MonoBehaviour 
{	
	
	public string levelMenuName = "MainMenu";
	public string defaultArenaName = "SmallArena";
	/// <summary>
	/// Full scene names. GetFullSceneName and GetIndexOfLevelName take the first entry that
	/// contains an arena name followed by an underscore anywhere in it, so an entry SmallArena_1
	/// answers to SmallArena, and a shorter name that is a suffix of another arena's name can match
	/// the wrong entry.
	/// </summary>
	public string[] levelsName = new string[] { string.Empty };
	
	/// <summary>
	/// Start sets this to the first arena found. LoadCurrentLevel always loads the scene named
	/// after this arena.
	/// </summary>
	[NonSerialized]
	public Arena selectedArena;
	
	public Texture2D loadingImage;
	public Texture2D backgrundImage;
	public bool showFPS = false;
	public bool showConsole = false;
	public bool isMobile = false;
	public bool isVK = true;
	public string version = "1";
	public string characterBundleVersion = "1";
	public string itemsBundleVersion = "1";
	public Transform droppedMoneyPrefab;
	public Transform bloodSpray;
	public Transform bloodPool;
	public QuestBot battleBot;
	public GUISkin menuSkin;
	public GUISkin buttonFullSkin;
	public GUISkin chatSkin;
	public GUISkin messageBoxSkin;
	public GUISkin traningSkin;
	public GUISkin logAlertSkin;
	public Texture2D vipTexture;
	public Texture2D lifeTexture;
	public Texture2D staminaTexture;
	public Texture2D lifeBarTexture;
	public Texture2D lifeShieldTexture;
	public Texture2D gradientTopTexture;
	public Texture2D gradientBottomTexture;
	public Texture2D chatBannedTexture;
	public UnityEngine.Font russianFont;
	public UnityEngine.Font englishFont;

	/// <summary>
	/// nickName holds the name being edited and lastNickName the last one saved. LoadLevel puts
	/// back lastNickName when an edit was never saved, so an unpaid rename does not outlive a scene
	/// change.
	/// </summary>
	CodeStage.AntiCheat.ObscuredTypes.ObscuredString nickName = "Player1";
	CodeStage.AntiCheat.ObscuredTypes.ObscuredString lastNickName = "Player1";

	private Item buyItem;
	
	private LevelController levelController;
	private NetworkController networkController;
	
	/// <summary>
	/// Drives the second half of SynchronizeLoadLevel. None and ShowBanner have no branch there, so
	/// nothing happens until LoadLevel, BannerClosed or OnLevelWasLoaded moves it on.
	/// </summary>
	private LoadLevelState levelSyncState = LoadLevelState.None;
	
	private UIMenuBase mainMenu;


	private AchievementController achievementController;

	private User dbUser;
	private Tovar dbItems;
	private Warehouse dbWare;

	private DBConnectionState dbConnectionState;
	/// <summary>
	/// Starts true so the first SynchronizeLoadLevel call can begin a database stage at once. Each
	/// stage clears it and the state machine then waits until SetDBConnectionStateFinished is
	/// called.
	/// </summary>
	private bool dbConnectionStateFinished = true;

	/// <summary>
	/// A Time.time deadline used in two places: the database stages set it four seconds ahead, and
	/// LoadLevel and BannerClosed set it one second ahead. Zero means no level load is pending.
	/// </summary>
	private float pauseBeforeLoadLevel = 0.0f;



	/// <summary>
	/// Full scene name of the next load. IsLoadingMenuLevel compares it with levelMenuName.
	/// </summary>
	private string currentLevelName = string.Empty;

	private Arena[] arenaArray;

	/// <summary>
	/// Bundle of the current arena scene. UnloadSceneAssetBundles releases it at the next load.
	/// </summary>
	private AssetBundle arenaAssetBundle;
	private WWW downloadWWW;
	
	/// <summary>
	/// The character and item bundles stay loaded for the whole session. Each WWW field is non-null
	/// only while its download runs, and OnLevelWasLoaded checks it so a second download of the
	/// same bundle is not started.
	/// </summary>
	private AssetBundle charactersAssetBundle;
	private WWW charactersDownloadWWW;

    private AssetBundle itemsAssetBundle;
    private WWW itemsDownloadWWW;
	
	// Check speed hack for misc cheat tool
	DateTime olddt;
	long oldTick;
	/// <summary>
	/// Counts five-second intervals in which the tick counter ran more than 30% ahead of the wall
	/// clock. Normal intervals do not lower it, so the count adds up across the whole level.
	/// </summary>
	int errorCount = 0;

	DateTime olddt2;
	long oldTick2;

	CodeStage.AntiCheat.ObscuredTypes.ObscuredInt sendKills = 0;
	CodeStage.AntiCheat.ObscuredTypes.ObscuredInt sendDeaths = 0;
	CodeStage.AntiCheat.ObscuredTypes.ObscuredInt sendExp = 0;
	CodeStage.AntiCheat.ObscuredTypes.ObscuredInt sendSelfKills = 0;
	CodeStage.AntiCheat.ObscuredTypes.ObscuredInt sendMoney = 0;
	
	/// <summary>
	/// userItemsIdToModel is filled by Update once, after the items bundle has loaded.
	/// userItemsIdToData is filled in Awake from child UserItemPrefab objects. Both are keyed by
	/// DBid.
	/// </summary>
	Hashtable userItemsIdToModel;
	Hashtable userItemsIdToData;
	/// <summary>
	/// Highest level found for each kind of item. The bot list methods use them to clamp the lower
	/// end of their level range.
	/// </summary>
	int maxWeaponLevel = 0;
	int maxHelmetLevel = 0;
	int maxShieldLevel = 0;
	
	/// <summary>
	/// currentQuest is null in any non-quest match. questBotGroupIndex picks the enemy group that
	/// is fighting now and questBotIndex the next bot to hand out from it.
	/// </summary>
	Quest currentQuest = null;
	Quest[] quests;
	int questBotIndex = 0;
	int questBotGroupIndex = 0;

	/// <summary>
	/// Time.time after which Update, while on the menu, next loads or saves the game. It starts at
	/// 0, so the first check on the menu runs at once.
	/// </summary>
	float autoUpdateGameStateTime = 0.0f;
	
	GoogleAdsBanner adsBanner = null;
	GoogleAdsInterstitialBanner adsInvBanner = null;

	int charactersLoadingWindowId = 9009;
	Rect charactersLoadingWindowRect = new Rect(Screen.width - 230, Screen.height - 50, 205, 25);
	int itemsLoadingWindowId = 9010;
	Rect itemsLoadingWindowRect = new Rect(Screen.width - 230, Screen.height - 50, 205, 25);

	/// <summary>
	/// Throttle counters for cheat metrics: a metric is written only when its counter is 0, and the
	/// counter then wraps around.
	/// </summary>
	CodeStage.AntiCheat.ObscuredTypes.ObscuredInt sendFSocialMemoryMetricCounter = 0;
	CodeStage.AntiCheat.ObscuredTypes.ObscuredInt sendFSocialPrefsMetricCounter = 0;

	ArrayList consoleMessages = new ArrayList();
	
	float fpsDeltaTime = 0.0f;
	/// <summary>
	/// Set once a speed hack has been recorded, which stops both detectors from writing more
	/// metrics for the rest of the session.
	/// </summary>
	CodeStage.AntiCheat.ObscuredTypes.ObscuredBool checkSpeedHack = false;

	private void Awake()
	{
		// Registered first so any component that reaches for the global controller during its own
		// Awake or Start finds it.
		@global.gameController = this;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		if(showConsole)
		{
			// The console handler is subscribed here only when showConsole is set in the
			// inspector. EnableConsoleLog adds it later and guards against subscribing twice.
			Application.logMessageReceived += HandleLog;
		}
		
		// Child objects persist with it, including the items prefab that LoadItems places under
		// this transform.
		DontDestroyOnLoad(transform.gameObject); 
		
		ObscuredPrefs.onAlterationDetected = SavesAlterationDetected;
		
	
		SendMetric("Player", "StartGame", -1);
		
		string lg = GetDefaultLanguage();
		
		LocalizationController.Load(lg);
		
		// Two prefabs with the same DBid leave only the last one in the table. A prefab counts
		// toward at most one of the three maximum levels, tested as helmet, weapon, then shield.
		UserItemPrefab[] items = transform.GetComponentsInChildren<UserItemPrefab>();
		userItemsIdToData = new Hashtable(items.Length);
		foreach(UserItemPrefab item in items)
		{
			userItemsIdToData[item.DBid] = item;
			if(Utils.IsHelmet(item.DBid))
			{
				if (item.level > maxHelmetLevel)
					maxHelmetLevel = item.level;
			}
			else if(Utils.IsWeapon(item.DBid))
			{
				if (item.level > maxWeaponLevel)
					maxWeaponLevel = item.level;
			}
			else if(Utils.IsShield(item.DBid))
			{
				if (item.level > maxShieldLevel)
					maxShieldLevel = item.level;
			}	
		}		
		Application.targetFrameRate = 60;
	}
	
	public void EnableConsoleLog()
	{
		if(showConsole)
		{
			return;
		}
		showConsole = true;
		Application.logMessageReceived += HandleLog;
	}

	private void Start()
	{
		// Baselines for InvSpeedHack, which first runs five seconds from now and then every five
		// seconds.
		olddt = System.DateTime.Now;
		oldTick = System.Environment.TickCount;

		InvokeRepeating("InvSpeedHack", 5.0f, 5.0f);
		
		olddt2 = System.DateTime.Now;
		oldTick2 = System.Environment.TickCount;
		SpeedHackDetector.StartDetection(OnSpeedHackDetected);

		networkController = FindObjectOfType(typeof(NetworkController)) as NetworkController;
		if(networkController == null)
		{
			Debug.LogError("error: func: GameController:Start(); NetworkController is not found!");
		}
	
		levelController = FindObjectOfType(typeof(LevelController)) as LevelController;
		if( networkController == null )
		{
			Debug.LogError("error: func: GameController:Start(); LevelController is not found!");
		}
	
		dbUser = FindObjectOfType(typeof(User)) as User;
		if( dbUser == null )
		{
			Debug.LogError("error: func: GameController:Start(); User is not found!");
		}

		dbItems = FindObjectOfType(typeof(Tovar)) as Tovar;
		if( dbItems == null )
		{
			Debug.LogError("error: func: GameController:Start(); Tovar is not found!");
		}


		dbWare = FindObjectOfType(typeof(Warehouse)) as Warehouse;
		if( dbWare == null )
		{
			Debug.LogError("error: func: GameController:Start(); Warehouse is not found!");
		}


		achievementController = GetComponent<AchievementController>();
		// Start needs at least one Arena in the scene; with none, indexing element 0 throws and
		// the rest of Start never runs.
		arenaArray = FindObjectsOfType(typeof(Arena)) as Arena[];
		selectedArena = arenaArray[0];
		
		// LoadIcons does all its work before its single yield, so store and sync setup finishes
		// inside this call.
		StartCoroutine(LoadIcons());

		InitQuests();

		InitRemotePushNotifications();
		
		adsBanner = this.GetComponentInChildren<GoogleAdsBanner>();
		adsInvBanner = this.GetComponentInChildren<GoogleAdsInterstitialBanner>();
		
	}

	private void OnApplicationQuit()
	{
		SaveUserStats();
		networkController.Disconnect();
		
		HighwayEvents.OnGrowSyncInitialized					-= OnGrowSyncInitialized;
		HighwayEvents.OnModelSyncFinished 					-= OnModelSyncFinished;
		HighwayEvents.OnStateSyncFinished 					-= OnStateSyncFinished;
		
		StoreEvents.OnCurrencyBalanceChanged				-= OnCurrencyBalanceChanged;
		
		SoomlaStore.StopIabServiceInBg ();

		Application.RegisterLogCallback(null);
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		// Going to the background in a match drops the network session and goes back to the menu.
		// Speed hack detection is paused so the time away is not reported as cheating.
		if(pauseStatus)
		{
			SpeedHackDetector.StopDetection();
			if(levelController != null)
			{
				networkController.Disconnect();
				LoadMenuLevel();
			}
		}
		else
		{
			SpeedHackDetector.StartDetection(OnSpeedHackDetected);
		}
	}

	/// <summary>
	/// Copies the keys from IconPreferences into the store and sync settings, subscribes the
	/// handlers, initializes both services and starts the billing service. The settings are blanked
	/// right after initialization, so anything that reads them later gets empty strings.
	/// </summary>
	private IEnumerator LoadIcons() 
	{
		IconPreferences preferences = GetComponentInChildren<IconPreferences>();
		
		CoreSettings.SoomlaSecret							= preferences.mainIcon;
		
		HighwaySettings.HighwayGameKey						= preferences.gameIcon;
		HighwaySettings.HighwayEnvKey						= preferences.envIcon;

		StoreSettings.AndroidPublicKey						= preferences.userGoogleIcon;
		StoreSettings.PlayClientId							= preferences.userIcon;
		StoreSettings.PlayClientSecret						= preferences.userGoogleAuthIcon;
		StoreSettings.PlayRefreshToken						= preferences.userGoogleSocialIcon;
		
		StoreEvents.OnCurrencyBalanceChanged				+= OnCurrencyBalanceChanged;

		HighwayEvents.OnGrowSyncInitialized					+= OnGrowSyncInitialized;
		HighwayEvents.OnModelSyncFinished 					+= OnModelSyncFinished;
		HighwayEvents.OnStateSyncFinished 					+= OnStateSyncFinished;

		GrowHighway.Initialize();
		SoomlaStore.Initialize (new Soomla.Store.IAP.IapAssets());
		SoomlaStore.StartIabServiceInBg ();
		
		CoreSettings.SoomlaSecret							= string.Empty;
		HighwaySettings.HighwayGameKey						= string.Empty;
		HighwaySettings.HighwayEnvKey						= string.Empty;
		StoreSettings.AndroidPublicKey						= string.Empty;
		StoreSettings.PlayClientId							= string.Empty;
		StoreSettings.PlayClientSecret						= string.Empty;
		StoreSettings.PlayRefreshToken						= string.Empty;

		yield return null;
	}

	public void ShowAdsBanner(bool state)
	{
		adsBanner.ShowBanner(state);
	}

	/// <summary>
	/// Any change to a currency balance tells the market, profile and singleplayer panels to
	/// refresh their coin display. DontRequireReceiver keeps a panel without an UpdateCoins handler
	/// from logging an error.
	/// </summary>
	public void OnCurrencyBalanceChanged(Soomla.Store.VirtualCurrency virtualCurrency, int balance, int amountAdded)					
	{
		if(global.panelController != null)
		{
			if(global.panelController.market != null)
				global.panelController.market.SendMessage("UpdateCoins", SendMessageOptions.DontRequireReceiver);
			if(global.panelController.profile != null)
				global.panelController.profile.SendMessage("UpdateCoins", SendMessageOptions.DontRequireReceiver);
			if(global.panelController.singleplayer != null)
				global.panelController.singleplayer.SendMessage("UpdateCoins", SendMessageOptions.DontRequireReceiver);
		}
		
	}
	
	public void OnGrowSyncInitialized()									{
	}
	
	public void OnModelSyncFinished(IList<string> modules)				{
	}
	
	public void OnStateSyncFinished(IList<string> changedComponents, IList<string> failedComponents)	{
	}

	/// <summary>
	/// Each received push is passed, with its string payload and the current activity, to a Java
	/// helper class through the Android bridge.
	/// </summary>
	private void InitRemotePushNotifications()
	{
		ParsePush.ParsePushNotificationReceived += (sender, args) => {
			AndroidJavaClass parseHelper = new AndroidJavaClass("com.parse.ParseUnityHelper");
			// Parse Unity helper class will notify the push listener and will track push opened analytics event
			AndroidJavaClass androidPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = androidPlayerClass.GetStatic<AndroidJavaObject> ("currentActivity");
			parseHelper.CallStatic("handleParsePushNotificationReceived", new object[]{activity, args.StringPayload});
		};
	}

	private void Update()
	{
		// Exponential moving average of the frame time with weight 0.1: from 0.016 with a 0.02
		// frame it becomes 0.016 + 0.004 × 0.1 = 0.0164.
		fpsDeltaTime += (Time.deltaTime - fpsDeltaTime) * 0.1f;
		SynchronizeLoadLevel();
		
		// Quest checks run only while a level is loaded. The menu-only branch below needs the
		// message box controller, which exists on the menu.
		if(levelController != null)
		{
			CheckQuests();
		}
		else if(global.messageBoxController != null)
		{
			dbUser.CheckGlobalSettings();
			// The autosave timer: LoadGame and SaveGame each push it 600 seconds ahead. While the
			// login, registration or account form is open it is pushed only 60 seconds ahead, so a
			// save does not run in the middle of an edit.
			if(autoUpdateGameStateTime < Time.time)
			{
				bool isEditGoingOn = (global.messageBoxController.login.gameObject.activeSelf 
				                      || global.messageBoxController.registration.gameObject.activeSelf
				                      || global.messageBoxController.userAccount.gameObject.activeSelf);
				// Until the hero has been loaded from the database the timer loads the game. After
				// that it saves it, and SaveGame(false) still applies the one-hour limit.
				if(!ObscuredPrefs.GetBool("HeroLoadedFromDB"))
				{
					if(!isEditGoingOn)
					{
						LoadGame();
					}
					else
					{
						autoUpdateGameStateTime = Time.time + 60f;
					}
				}
				else
				{
					if(!isEditGoingOn)
					{
						SaveGame(false);
					}
					else
					{
						autoUpdateGameStateTime = Time.time + 60f;
					}
				}
			}
		}
		
		// Built once, after the items bundle has been loaded and its prefab instantiated, from
		// every UserItemsPrefabs object in the scene.
		if(itemsAssetBundle != null && userItemsIdToModel == null)
		{
			UserItemsPrefabs[] items = FindObjectsOfType(typeof(UserItemsPrefabs)) as UserItemsPrefabs[];
			userItemsIdToModel = new Hashtable(items.Length);
			foreach(UserItemsPrefabs item in items)
			{
				userItemsIdToModel[item.DBid] = item;
			}
		}
	}

	public Warehouse GetWarehouse()
	{
		return dbWare;
	}

	/// <summary>
	/// Only a Russian system language selects Russian; every other language falls back to English.
	/// </summary>
	public string GetDefaultLanguage()
	{
		SystemLanguage systemLanguage = Application.systemLanguage;
        return systemLanguage == SystemLanguage.Russian ? LANGUAGE.RUSSIAN : LANGUAGE.ENGLISH;
	}

	/// <summary>
	/// Called by the database components when the current start-up stage finishes, which lets
	/// SynchronizeLoadLevel start the next one.
	/// </summary>
	public void SetDBConnectionStateFinished()
	{
		dbConnectionStateFinished = true;
	}

	/// <summary>
	/// Restores the saved arena without writing it back, stores the game version and adds one to
	/// the run counter, then sends all settings in one update.
	/// </summary>
	public void ProceedStartGameEvents()
	{
		SetSelectedArenaFromSettings();
		dbUser.SetSettingsValueForKey(SETTINGS.VERSION, version);
		dbUser.IncrementSettingsValueForKey(METRIC.STATS_RUN_COUNTER);
		dbUser.UpdateSettings();
	}

	/// <summary>
	/// Any stored value other than "0", including an empty one, counts as enabled. IsBloodEnabled
	/// and IsAutoAimingEnabled use the same rule.
	/// </summary>
	public bool IsSeveranceEnabled()
	{
		string value = GetDBUser().GetSettingsValue(SETTINGS.SEVERANCE);
		return value != "0";
	}

	public bool IsBloodEnabled()
	{
		string value = GetDBUser().GetSettingsValue(SETTINGS.BLOOD);
		return value != "0";
	}

	public bool IsVIP()
	{
		return dbUser.IsVip();
	}

	public Texture2D GetLifeTexture()
	{
		return lifeTexture;
	}

	/// <summary>
	/// Leaves the network mode as it is, so it can start an online fight. StartFreeplay goes
	/// offline first and then calls this.
	/// </summary>
	public void StartNewFight()
	{
		mainMenu.ShowSplashScreen(true);
		
		currentQuest = null;
		
		@global.gameController.SendMetric("Player", "CreateArena", selectedArena.name);
		
		networkController.isTraning = false;
		mainMenu.Exit();
		LoadCurrentLevel();
		mainMenu.HideMessageBox();
	}

	public Arena GetDefaultArena()
	{
		return GetArenaByName(defaultArenaName);
	}

	/// <summary>
	/// Clears currentQuest before calling StartTraning. StartQuest calls StartTraning directly,
	/// which keeps the quest active during a training quest.
	/// </summary>
	public void StartTraining()
	{
		currentQuest = null;
		StartTraning(GetDefaultArena());
	}

	/// <summary>
	/// An offline one-on-one deathmatch with no bots. The arena is also saved as the selected arena
	/// in the user settings.
	/// </summary>
	public void StartTraning(Arena arena)
	{
		mainMenu.ShowSplashScreen(true);

		@global.gameController.SendMetric("Player", "CreateTraning", arena.name);
		
		networkController.GoOffline();
		networkController.isTraning = true;
		networkController.botCount = 0;
		networkController.maxPlayers = 2;
		networkController.gameMode = GAME_MODE.DEATHMATCH;
		SetSelectedArena(arena, true);
		LoadCurrentLevel();
		mainMenu.Exit();
	}

	/// <summary>
	/// A deathmatch on the default arena with two bots and the arena's own player limit; isTraning
	/// is false, so it runs as an ordinary fight.
	/// </summary>
	public void StartFakeFight()
	{
		mainMenu.ShowSplashScreen(true);

		Arena arena = GetDefaultArena();
		SetSelectedArenaByName(arena.name, true);
		@global.gameController.SendMetric("Player", "CreateFakeArena", arena.name);

		networkController.isTraning = false;
		networkController.botCount = 2;
		networkController.maxPlayers = arena.maxPlayers;
		networkController.gameMode = GAME_MODE.DEATHMATCH;

		LoadCurrentLevel();
		mainMenu.Exit();
	}

	/// <summary>
	/// Resets the bot counters before Init so the first enemy group starts from bot 0. A quest
	/// without an arena gets a random one. Training quests go through StartTraning and all others
	/// load as offline fights.
	/// </summary>
	public void StartQuest(Quest quest)
	{
		mainMenu.ShowSplashScreen(true);
		questBotIndex = 0;
		questBotGroupIndex = 0;
		currentQuest = quest;
		currentQuest.Init();
		networkController.gameMode = quest.gameMode;

		Arena arena = (quest.arena != null) ? quest.arena : GetRandomArena();

		@global.gameController.SendMetric("Player", "StartQuest", quest.GetNumber());
		
		networkController.GoOffline();
		if(quest.type == QUEST_TYPE.TRANING)
		{
			StartTraning(arena);
		}
		else
		{
			SetSelectedArena(arena, true);
			networkController.isTraning = false;
			mainMenu.Exit();
			LoadCurrentLevel();
			mainMenu.HideMessageBox();
		}
	}
	
	private Arena GetRandomArena()
	{
		// Random.Range with int bounds excludes the upper bound, so every arena, and only those,
		// can be picked.
		return arenaArray[UnityEngine.Random.Range(0, arenaArray.Length)];
	}

	public void StartFreeplay()
	{
		networkController.GoOffline();
		StartNewFight();
	}

	/// <summary>
	/// Only asks to join the room and leaves the level state as it is; joining and spawning follow
	/// through the network callbacks and SynchronizeLoadLevel.
	/// </summary>
	public void JoinBattle(UserHostData hostData)
	{
		mainMenu.ShowSplashScreen(true);
		mainMenu.Exit();
		
		SendMetric("Player", "JoinArena", hostData.arena);
		networkController.JoinRoom(hostData.room);
	}

	void OnLevelWasLoaded(int level)
	{
		// Scene loads pause the network message queue, so it is resumed here for every scene, and
		// time scale is reset in case the previous scene changed it.
		PhotonNetwork.isMessageQueueRunning = true;
		
		Time.timeScale = 1.0f;
		
		// On the menu scene the characters bundle loads first and chains the items bundle itself.
		// The items bundle is started here only when the characters bundle already exists and no
		// items download is running.
		mainMenu = FindObjectOfType(typeof(UIMenuBase)) as UIMenuBase;
		if(mainMenu != null)
		{
			// if load main menu then load setting for characters and items, unless a load already runs
			if(charactersAssetBundle == null)
			{		
				if(charactersDownloadWWW == null)
				{
					StartCoroutine(LoadCharacters());
				}
			}
			else if(itemsAssetBundle == null && itemsDownloadWWW == null)
			{		
				StartCoroutine(LoadItems());
			}
		}
		
		levelController = FindObjectOfType(typeof(LevelController)) as LevelController;
		if(levelController != null)
		{	
			levelController.SetMainCameraEnabled(true);
			
			// An arena scene starts networking only when both content bundles are loaded and a
			// level load was requested; otherwise the state stays LoadArenaLevel.
			if(charactersAssetBundle != null && itemsAssetBundle != null && levelSyncState == LoadLevelState.LoadArenaLevel)
			{
				StartNetworkGame();
			}
		}	
	}

	/// <summary>
	/// Picks between joining the chosen room and creating a new one; SynchronizeLoadLevel then
	/// carries out that choice on the next frame.
	/// </summary>
	private void StartNetworkGame()
	{
		if(networkController.IsPlayerMakeJoin())
		{
			SetLevelSyncState(LoadLevelState.JoinToRoom);
		}
		else
		{
			SetLevelSyncState(LoadLevelState.CreateRoom);
		}
	}

	private void OnDestroy()
	{
		if(showConsole)
		{
			Application.logMessageReceived -= HandleLog;
		}
	}
	
	/// <summary>
	/// Returns true only when the save was handed to the user component. It needs a verified
	/// network, a user, the hourly limit (skipped and the time recorded when instant is true), a
	/// hero already loaded from the database and an authenticated user with data.
	/// </summary>
	public bool SaveGame(bool instant)
	{
		// Pushed ahead before any check, so even a refused save waits ten minutes before the menu
		// timer tries again.
		autoUpdateGameStateTime = Time.time + 600f;
		bool netOk = InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified;
		if(!netOk)
		{
			return false;
		}
		if(dbUser == null)
		{
			return false;
		}

		if(!instant)
		{
			if (!IsCanSaveGame())
			{
				return false;
			}
		}
		else
		{
			SaveGameTime();
		}

		if(!ObscuredPrefs.GetBool("HeroLoadedFromDB"))
		{
			return false;
		}
		ParseUser currentUser = ParseUser.CurrentUser;
		if(currentUser != null && currentUser.IsAuthenticated && currentUser.IsDataAvailable)
		{
			dbUser.SaveGame();
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Returns true only when the load was started: a verified network and an authenticated user
	/// with data are both needed. The retry timer moves ten minutes ahead either way.
	/// </summary>
	public bool LoadGame()
	{
		autoUpdateGameStateTime = Time.time + 600f;
		bool netOk = InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified;
		ParseUser currentUser = ParseUser.CurrentUser;
		if(netOk && currentUser != null && currentUser.IsAuthenticated && currentUser.IsDataAvailable)
		{
			dbUser.LoadGame();
			return true;
		}
		return false;
	}
	
	public void SaveUserStats()
	{
	}

	/// <summary>
	/// Allows at most one save an hour by server time and records the new time when it allows one.
	/// A missing, unreadable or minimum stored time counts as no earlier save. Example: stored
	/// 10:00 and server 10:30 gives 11:00, which is not before 10:30, so it returns false; at 11:05
	/// it returns true.
	/// </summary>
	private bool IsCanSaveGame()
	{
		DateTime currentServerDateTime = dbUser.GetServerDateTime();
		string saveGameTimeString = ObscuredPrefs.GetString("SaveGameTime");
		// if found old save game time
		DateTime oldSaveGameTime;
		if(!string.IsNullOrEmpty(saveGameTimeString) 
		   && DateTime.TryParse(saveGameTimeString, out oldSaveGameTime) 
		   && oldSaveGameTime != DateTime.MinValue)
		{
			oldSaveGameTime = oldSaveGameTime.AddHours(1.0d);
			if(oldSaveGameTime < currentServerDateTime)
			{
				SaveGameTime ();
				return true;			
			}
		}
		else
		{
			SaveGameTime();
			return true;
		}
		return false;
	}

	private void SaveGameTime()
	{
		// The time is stored with the default ToString format and IsCanSaveGame reads it back with
		// TryParse in the current culture.
		ObscuredPrefs.SetString("SaveGameTime", dbUser.GetServerDateTime().ToString());
		try
		{
			ObscuredPrefs.Save();
		}
		catch(Exception exc)
		{
			Debug.LogError("Can't save save game time" + exc.Message);
		}
	}
	
	/// <summary>
	/// Experience comes from kills first: a kill gives 2 and a death 1, doubled for VIP. Example: a
	/// VIP kill gives 4, a non-VIP death gives 1, and when kills and deaths are both true only the
	/// kill counts.
	/// </summary>
	public void UpdateUserStats(bool kills, bool isRealKill, bool deaths, bool money, bool selfkill)
	{
		CodeStage.AntiCheat.ObscuredTypes.ObscuredInt vipIncrement = dbUser.IsVip() ? 2 : 1;
		dbUser.GameSaved(kills ? 1 : 0, isRealKill ? 1 : 0, deaths ? 1 : 0, kills ? 2 * vipIncrement : (deaths ? 1 * vipIncrement : 0), money ? 1 : 0, selfkill ? 1 : 0);
	}

	public bool IsContentLoaded()
	{
		return charactersAssetBundle != null &&
			   itemsAssetBundle != null;
	}

	/// <summary>
	/// Until the database connection is ready it walks through one stage at a time: None, LoadUser,
	/// LoadItems, SaveGame, LoadUserItems, then ProceedStartGame. Each stage waits for
	/// SetDBConnectionStateFinished, except LoadUserItems, which ends by itself once the
	/// four-second deadline passes.
	/// </summary>
	private void SynchronizeLoadLevel()
	{
		if(dbConnectionState != DBConnectionState.ConnectionOk)
		{
			if(dbConnectionStateFinished)
			{
				dbConnectionStateFinished = false;
				if(dbConnectionState == DBConnectionState.None)
				{
					dbConnectionState = DBConnectionState.LoadUser;
					dbUser.GetPlayerInfo();
					dbUser.RequestServerDate();
				}
				else if(dbConnectionState == DBConnectionState.LoadUser)
				{
					dbConnectionState = DBConnectionState.LoadItems;
					dbItems.GetTovarCategory();
				}
				else if(dbConnectionState == DBConnectionState.LoadItems)
				{
					dbConnectionState = DBConnectionState.SaveGame;
					// The four-second deadline starts when the warehouse request is sent, and the
					// LoadUserItems step below checks it.
					pauseBeforeLoadLevel = Time.time + 4;
					dbWare.GetTovarSklad();
				}
				else if(dbConnectionState == DBConnectionState.SaveGame)
				{
					dbConnectionState = DBConnectionState.LoadUserItems;
				}
				else if(dbConnectionState == DBConnectionState.LoadUserItems)
				{
					// Reached only after the LoadUserItems step below has ended its own stage,
					// which happens once the pause is over.
					ProceedStartGame();
				}
			}
			else if(dbConnectionState == DBConnectionState.LoadUserItems && pauseBeforeLoadLevel < Time.time)
			{
				// If an earlier session already loaded the hero, a save is attempted now, limited
				// to once an hour.
				if(ObscuredPrefs.GetBool("HeroLoadedFromDB"))
				{
					SaveGame(false);
				}
				SetDBConnectionStateFinished();
			}
		}
		else if(levelSyncState == LoadLevelState.LoadArenaLevel)
		{
			// The load starts only after the delay set by LoadLevel or BannerClosed, and the
			// deadline is cleared so it starts once. Mobile builds load the scene directly; other
			// builds download its bundle first.
			if(pauseBeforeLoadLevel != 0 && pauseBeforeLoadLevel < Time.time)
			{
				pauseBeforeLoadLevel = 0;
				if(isMobile)
				{
					PhotonNetwork.isMessageQueueRunning = false;
					Application.LoadLevel(currentLevelName);
				}
				else
				{
					StartCoroutine(LoadArena());
				}
			}
		}
		else if(levelSyncState == LoadLevelState.CreateRoom)
		{
			// Room creation is requested once and the state moves straight on; spawning waits
			// until the network reports at least one player.
			networkController.CreateRoom();
			
			SetLevelSyncState(LoadLevelState.SpawnPlayer);
		}
		else if(networkController.GetPlayerCount() > 0)
		{
			// join players to room
			if(levelSyncState == LoadLevelState.SpawnPlayer)
			{
				// The state moves to Fight before the spawn, so a failed spawn, which disconnects,
				// is not retried on the next frame.
				SetLevelSyncState(LoadLevelState.Fight);
				
				// make sure only one player per machine is in the scene
				if(levelController.GetCurrentPlayer() == null)
				{
					if(!levelController.InstantiatePlayer())
					{
						networkController.Disconnect();
					}
				}
			}
			else if(levelSyncState == LoadLevelState.Fight)
			{
				
			}
		}
		else if(levelSyncState == LoadLevelState.JoinToRoom)
		{
			// Because the player-count branch comes first, the join is sent only while the room
			// has no players.
			networkController.JoinToSelectedRoom();
			
			SetLevelSyncState(LoadLevelState.SpawnPlayer);
		}
	}

	/// <summary>
	/// Ends the database stages for good by setting ConnectionOk, so SynchronizeLoadLevel moves on
	/// to level states. It then loads the menu and takes the saved nickname, with null becoming an
	/// empty string, as both the current and the last saved name.
	/// </summary>
	public void ProceedStartGame()
	{
		dbConnectionState = DBConnectionState.ConnectionOk;
		
		ProceedStartGameEvents();
		Application.LoadLevel(levelMenuName);

		nickName = dbUser.GetName();
		if(nickName == null)
			nickName = string.Empty;

		lastNickName = nickName;

		// Sets the achievement request time to 20 × 60 = 1200. LoadMenuLevel uses 3.
		achievementController.ResetRequestTime(20 * 60);
	}


	public User GetDBUser()
	{
		return dbUser;
	}
	
	/// <summary>
	/// Switches the localization only when the stored language is one it accepts, and tells the
	/// menu to redraw its text. Achievement stats are handed over in both cases.
	/// </summary>
	public void RequestUserInfoFinished()
	{
		string l = dbUser.GetSettingsValue(SETTINGS.LANG);
		if(LocalizationController.IsValidLanguage(l))
		{
			LocalizationController.Load(l);
			
			if(global.panelController != null && global.panelController.menu != null)
			{
				global.panelController.menu.UpdateLanguage();
			}
		}
		
		GetAchievementController().RequestPlayerStatsInfoFinished();
	}
	
	public float GetPlayerMouseScrollSpeed()
	{
		float speed = Utils.DEFAULT_MOUSE_SENSITIVE;
		string s = dbUser.GetSettingsValue(SETTINGS.MOUSE_SENSITIVE);
		// An empty setting keeps the default sensitivity; other text must parse as a number in the
		// invariant culture, as the settings tab writes it.
		if(s != string.Empty)
			speed = (float)(Convert.ToDouble(s, System.Globalization.CultureInfo.InvariantCulture));
		return speed;
	}
	
	public Arena GetSelectedArena()
	{
		return selectedArena;
	}
	
	/// <summary>
	/// An empty setting keeps the arena chosen in Start. The value is applied without being written
	/// back to the settings.
	/// </summary>
	public void SetSelectedArenaFromSettings()
	{
		string a = dbUser.GetSettingsValue(SETTINGS.ARENA);
		if(a != string.Empty)
		{
			SetSelectedArenaByName(a, false);
		}
	}
	
	public void SetSelectedArenaByName(string name, bool saveToSettings)
	{
		foreach(Arena arena in arenaArray)
		{
			if(arena.name == name)
			{
				SetSelectedArena(arena, saveToSettings);
				return;
			}
		}
		// An unknown name falls back to the first arena found, and that fallback is saved to the
		// settings when saveToSettings is true.
		SetSelectedArena(arenaArray[0], saveToSettings);
	}
	
	public Arena GetArenaByName(string name)
	{
		foreach(Arena arena in arenaArray)
		{
			if(arena.name == name)
			{
				return arena;
			}
		}
		return arenaArray[0];
	}
	
	public void SetSelectedArena(Arena arena)
	{
		SetSelectedArena(arena, true);
	}
	
	/// <summary>
	/// Saving writes the arena name to the settings and sends all settings to the user store at
	/// once.
	/// </summary>
	public void SetSelectedArena(Arena arena, bool saveToSettings)
	{
		selectedArena = arena;
		if(saveToSettings)
		{
			dbUser.SetSettingsValueForKey(SETTINGS.ARENA, arena.name);
			dbUser.UpdateSettings();
		}
	}
	
	public Arena[] GetArenaArray()
	{
		return arenaArray;
	}
	
	public LoadLevelState GetLevelSyncState()
	{
		return levelSyncState;
	}

	public LevelController GetLevelController()
	{
		return levelController;
	}
	
	public NetworkController GetNetworkController()
	{
		return networkController;
	}

	public void LoadCurrentLevel()
	{
		LoadLevel(selectedArena.name);
	}
	
	public void LoadLevel(string name)
	{
		// An unsaved nickname edit is thrown away here, before any scene change.
		if(IsNickChanged())
		{
			nickName = lastNickName;
		}

		UnloadSceneAssetBundles();

		// An arena name with no matching entry in levelsName leaves the scene name empty.
		currentLevelName = GetFullSceneName(name);
		// When the interstitial can be shown the state waits in ShowBanner, which has no branch in
		// SynchronizeLoadLevel, until BannerClosed moves it on.
		if (adsInvBanner != null && adsInvBanner.CanShowBanner())
		{
			SetLevelSyncState(LoadLevelState.ShowBanner);
			adsInvBanner.ShowBanner();
		}
		else
		{
			SetLevelSyncState(LoadLevelState.LoadArenaLevel);
		}
		// The one-second delay is set even in ShowBanner; BannerClosed sets it again from the
		// moment the banner closes.
		pauseBeforeLoadLevel = Time.time + 1;

	}

	public void BannerClosed()
	{
		SetLevelSyncState(LoadLevelState.LoadArenaLevel);
		pauseBeforeLoadLevel = Time.time + 1;
	}
	
	/// <summary>
	/// Loads at once with no delay, banner or bundle download. The network message queue is paused
	/// until OnLevelWasLoaded resumes it.
	/// </summary>
	public void LoadLevelImmediate(string name)
	{
		UnloadSceneAssetBundles();
		currentLevelName = name;
		PhotonNetwork.isMessageQueueRunning = false;
		Application.LoadLevel(currentLevelName);
	}
	
	/// <summary>
	/// Clears the quest, asks for fresh server time and player info, and sets the level state back
	/// to None so SynchronizeLoadLevel does nothing in the menu.
	/// </summary>
	public void LoadMenuLevel()
	{
		currentQuest = null;
		ShowAdsBanner(false);
		dbUser.RequestServerDate();
		SaveUserStats();
		achievementController.ResetRequestTime(3);
		dbUser.GetPlayerInfo();
		SetLevelSyncState(LoadLevelState.None);
		LoadLevelImmediate(levelMenuName);
	}

	public bool IsLoadingMenuLevel()
	{
		return currentLevelName == levelMenuName;
	}

	private void SetLevelSyncState(LoadLevelState state)
	{
		levelSyncState = state;
	}

	public void AddLevelStatusText(string text, Color color)
	{
		if(levelController != null)
		{
			levelController.AddStatusText(text, color);
		}
	}
	
	public void PlayerConnected(PhotonPlayer player)
	{
		if(levelController != null)
		{
			levelController.PlayerConnected(player);
		}
	}

	/// <summary>
	/// Scans the warehouse list in order and returns the first entry whose item has this id, or
	/// null when none does.
	/// </summary>
	public Item GetUserItemById(int id)
	{
		List<Sklad> listSklad = dbWare.GetUserItemList();
		for(int i = 0; i < listSklad.Count; i++)
		{
			Sklad currentSklad = listSklad[i];
			if(currentSklad.item != null && currentSklad.item.GetId() == id)
			{
				return currentSklad.item;
			}
		}
		return null;
	}
	
	public void CheckUserExpiredItems()
	{
		dbUser.CheckExpiredItems(dbUser.GetServerDateTime());
	}
	
	public void CheckWarehouseExpiredItems()
	{
		dbWare.CheckExpiredItems(dbUser.GetServerDateTime());
	}

	/// <summary>
	/// Inactive children are included. Any text whose object is tagged with Utils.NO_LANG_REPLACE
	/// keeps its font.
	/// </summary>
	public void UpdateFontForObject(Transform obj)
	{
		bool isRu = LocalizationController.GetLanguage() == LANGUAGE.RUSSIAN;
		Text[] texts = obj.GetComponentsInChildren<Text>(true);
		for(int i = 0; i < texts.Length; ++i)
		{
			if(texts[i].gameObject.tag != Utils.NO_LANG_REPLACE)
			{
				texts[i].font = isRu ? @global.gameController.russianFont : @global.gameController.englishFont;
			}
		}
	}

	public List<Sklad> GetUserItemsList()
	{
		return dbWare.GetUserItemList();
	}

	public List<Item> GetItemsList()
	{
		return dbItems.GetItemsList();
	}

	public Item GetItemById(int id)
	{
		return dbItems.GetItemById(id);
	}
	
	public Item GetUserItemBySlot(int slot)
	{
		return dbWare.GetUserItemBySlot(slot);
	}

	public Sklad GetWareItemById(int id)
	{
		return dbWare.GetWareItemById(id);
	}

	public Sklad GetWareItemBySlot(int slot)
	{
		return dbWare.GetWareItemBySlot(slot);
	}
	
	public void SetItemSlot(int id, int slot)
	{
		dbWare.SetItemSlot(id, slot);
	}
	
	/// <summary>
	/// Collects inventory items whose warehouse entry sits in the free-slot state, in list order.
	/// </summary>
	public ArrayList GetUserItemsWithFreeSlot()
	{
		ArrayList a = new ArrayList();
		List<Sklad> lst = dbWare.GetUserItemList();
		for(int i = 0; i < lst.Count; i++)
		{
			Sklad sklad = lst[i];
			if(sklad != null && sklad.GetActive() == Utils.INVENTORY_FREE_SLOT && sklad.item != null && sklad.item.IsInventory())
			{
				a.Add(sklad.item);
			}
		}
		return a;
	}
	
	/// <summary>
	/// Gives each inventory entry still marked as not having a slot a slot from
	/// GetFreeActiveItemSlotForItem, which may free a slot of another item of the same category.
	/// </summary>
	public void FindSlotForUserItems()
	{
		List<Sklad> lst = dbWare.GetUserItemList();
		for(int i = 0; i < lst.Count; i++)
		{
			Sklad sklad = lst[i];
			if(sklad != null && sklad.GetActive() == Utils.INVENTORY_NOT_OBTAIN_SLOT && sklad.item.IsInventory())
			{
				SetItemSlot(sklad.GetItemId(), GetFreeActiveItemSlotForItem(sklad.item));
			}
		}
	}
	
	/// <summary>
	/// A fixed count, so the limit on non-active slots is only reached at 99999 entries.
	/// </summary>
	public int GetUserInventoryNotActiveSlotsCount()
	{
		return 99999;
	}
	
	/// <summary>
	/// The base number of active slots plus the purchased extra ones stored in the settings.
	/// </summary>
	public int GetUserInventoryActiveSlotsCount()
	{
		int settingsValue = dbUser.GetSettingsValueAsInt(SETTINGS.INVENTORY_ACTIVE_CELL_COUNT);
		return Utils.INVENTORY_MAX_ACTIVE_SLOTS + settingsValue;
	}
	
	/// <summary>
	/// Returns the slot number an item should take. A replaceable item takes the slot of the first
	/// equipped item of its category in slots 1 to 9 and moves that item to the free slot.
	/// Otherwise it is the lowest slot from 1 to the active count with no inventory item, for
	/// example 3 when slots 1 and 2 are taken. With every slot taken the result is
	/// Utils.INVENTORY_FREE_SLOT.
	/// </summary>
	public int GetFreeActiveItemSlotForItem(Item targetItem)
	{
		if(targetItem.IsReplacedInventory())
		{
			List<Sklad> lst = dbWare.GetUserItemList();
			for(int i = 0; i < lst.Count; i++)
			{
				Sklad sklad = lst[i];
				if(sklad != null && sklad.item != null 
				   && sklad.GetActive() > 0 && sklad.GetActive() <= 9
				   && sklad.item.GetCategory() == targetItem.GetCategory()
				   && sklad.item.IsInventory())
				{
					int a = sklad.GetActive();
					SetItemSlot(sklad.item.GetId(), Utils.INVENTORY_FREE_SLOT);
					return a;
				}
			}
		}
		
		for(int i = 1; i <= GetUserInventoryActiveSlotsCount(); i++)
		{
			List<Sklad> lst = dbWare.GetUserItemList();
			bool find = false;
			for(int j = 0; j < lst.Count; j++)
			{
				Sklad sklad = lst[j];
				if(sklad != null && sklad.item != null && sklad.GetActive() == i && sklad.item.IsInventory())
				{
					find = true;
					break;
				}
			}
			if(!find)
			{
				return i;
			}
		}
		return Utils.INVENTORY_FREE_SLOT;
	}
	
	/// <summary>
	/// Looks for two different entries, both replaceable and both in slots 1 to 9, that share a
	/// category. With fewer than two entries there can be no pair.
	/// </summary>
	public bool IsHaveActiveItemsWithOneCategory()
	{
		List<Sklad> lst = dbWare.GetUserItemList();
		if(lst.Count < 2)
			return false;

		for(int i = 0; i < lst.Count - 1; i++)
		{
			Sklad sklad1 = lst[i];
			if(sklad1 != null && sklad1.item != null 
			   && sklad1.item.IsReplacedInventory()
			   && sklad1.GetActive() > 0 && sklad1.GetActive() <= 9)
			{
				for(int j = 1; j < lst.Count; j++)
				{
					Sklad sklad2 = lst[j];
					if(sklad2 != null && sklad2.item != null 
					   && sklad2.item.IsReplacedInventory()
					   && sklad2 != sklad1
					   && sklad2.GetActive() > 0 && sklad2.GetActive() <= 9
					   && sklad1.item.GetCategory() == sklad2.item.GetCategory())
					{
						return true;
					}
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Compares the inventory list with the active slot count plus the fixed 99999 non-active
	/// slots.
	/// </summary>
	public bool IsUserHaveFreeSlot()
	{
		int totalSlotCount = GetUserInventoryActiveSlotsCount() + GetUserInventoryNotActiveSlotsCount();
		List<Sklad> lst = dbWare.GetUserInventoryItemList();
		return totalSlotCount > lst.Count;
	}
	
	public bool IsUserHaveFreeNonActiveItemSlot()
	{
		return GetUserInventoryNotActiveSlotsCount() > dbWare.GetUserNonActiveItemCount();
	}
	
	/// <summary>
	/// An item counts as equipped when its slot is from 1 to the active slot count. The shield and
	/// helmet checks below follow the same rule for their categories.
	/// </summary>
	public bool IsUserHaveActiveWeapon()
	{
		List<Sklad> list = GetUserItemsList();
		for(int i = 0; i < list.Count; i++)
		{
			Sklad currentItem = list[i];
			if(currentItem != null && currentItem.GetActive() > 0 && currentItem.GetActive() <= @global.gameController.GetUserInventoryActiveSlotsCount() 
			   && currentItem.item.GetCategory() == ITEM_CATEGORY.WEAPON)
			{
				return true;
			}
		}
		return false;
	}
	
	public bool IsUserHaveActiveShield()
	{
		List<Sklad> list = GetUserItemsList();
		for(int i = 0; i < list.Count; i++)
		{
			Sklad currentItem = list[i];
			if(currentItem != null && currentItem.GetActive() > 0 && currentItem.GetActive() <= @global.gameController.GetUserInventoryActiveSlotsCount() 
			   && currentItem.item.GetCategory() == ITEM_CATEGORY.SHIELD)
			{
				return true;
			}
		}
		return false;
	}
	
	public bool IsUserHaveActiveHelmet()
	{
		List<Sklad> list = GetUserItemsList();
		for(int i = 0; i < list.Count; i++)
		{
			Sklad currentItem = list[i];
			if(currentItem != null && currentItem.GetActive() > 0 && currentItem.GetActive() <= @global.gameController.GetUserInventoryActiveSlotsCount() 
			   && currentItem.item.GetCategory() == ITEM_CATEGORY.HELMET)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Each flag turns on one kind of weapon; the result is true when any equipped weapon matches
	/// any kind that is turned on.
	/// </summary>
	public bool IsUserHaveActiveWeaponWithType(bool sword, bool axe, bool sword2)
	{
		List<Sklad> list = GetUserItemsList();
		for(int i = 0; i < list.Count; i++)
		{
			Sklad currentItem = list[i];
			if(currentItem != null && currentItem.GetActive() > 0 && currentItem.GetActive() <= @global.gameController.GetUserInventoryActiveSlotsCount() 
			   && currentItem.item.GetCategory() == ITEM_CATEGORY.WEAPON)
			{
				int dbId = currentItem.item.GetId();
				if(sword && Utils.IsOneHandedSword(dbId))
				{
					return true;
				}
				if(axe && Utils.IsAxe(dbId))
				{
					return true;
				}
				if(sword2 && Utils.IsTwoHandedWeapon(dbId))
				{
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// True when some equipped weapon other than the given id exists, for example to tell whether
	/// taking one weapon off leaves another.
	/// </summary>
	public bool IsUserHaveActiveWeaponExclude(int excludeId)
	{
		List<Sklad> list = GetUserItemsList();
		for(int i = 0; i < list.Count; i++)
		{
			Sklad currentItem = list[i];
			if(currentItem != null && currentItem.GetActive() > 0 && currentItem.GetActive() <= @global.gameController.GetUserInventoryActiveSlotsCount() 
			   && currentItem.item.GetCategory() == ITEM_CATEGORY.WEAPON)
			{
				int dbId = currentItem.item.GetId();
				if(dbId != excludeId)
				{
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// The item is kept in buyItem because MobileBuyItem and BuyResult both read it from there.
	/// </summary>
	public void BuyItem(Item item)
	{
		buyItem = item;

		MobileBuyItem(item);
	}

	public bool IsAutoAimingEnabled()
	{
		return dbUser != null && (dbUser.GetSettingsValue(SETTINGS.AUTO_AIM) != "0");
	}
	
	/// <summary>
	/// Refuses the purchase when money is short (OutOfMoney) or the player's level is too low
	/// (Unknown). Both end in BuyResult, which still starts a fight for a fight-up purchase.
	/// </summary>
	private void MobileBuyItem(Item item)
	{
		if(dbUser.GetMoney() < item.GetPrice())
		{
			BuyResult(DBError.OutOfMoney);
			return;
		}
		if(GetUserLevel() < item.GetLevel())
		{
			BuyResult(DBError.Unknown);
			return;
		}
		
		dbUser.BuyItem(buyItem);		
		if(item.GetCategory() == ITEM_CATEGORY.HELMET ||
		   item.GetCategory() == ITEM_CATEGORY.ITEM ||
		   item.GetCategory() == ITEM_CATEGORY.SHIELD ||
		   item.GetCategory() == ITEM_CATEGORY.WEAPON)
		{
			// Items with no duration never expire. Otherwise the end date is the server time plus
			// the duration in days plus one more day: with a duration of 7 bought on day D at
			// noon, the item expires on day D+8 at noon.
			CodeStage.AntiCheat.ObscuredTypes.ObscuredString endDateStr = "all";
			if(item.prefab.duration > 0)
			{
				DateTime currentDate = dbUser.GetServerDateTime();
				DateTime endDateTmp = currentDate.AddDays((double)item.prefab.duration);
				endDateTmp = endDateTmp.AddHours(24.000000);
				endDateStr = endDateTmp.ToString();
			}
			dbWare.CreateSkladItem(item, 0, endDateStr);
			dbWare.UpdateInventory();
		}
		
		// A fight-up purchase reports None so BuyResult skips the success branch and goes straight
		// to starting the fight.
		if (item.GetCategory() == ITEM_CATEGORY.PURCHASE_FIGHT_UP)
		{
		 	BuyResult(DBError.None);
		}
		else
		{
			BuyResult(DBError.ItemBuyOk);
		}
	}
	
	public void SetBuyItem(Item item)
	{
		buyItem = item;
	}

	/// <summary>
	/// On ItemBuyOk the side effects depend on the category: slot counters, character selection,
	/// the buy log, refreshed player info and warehouse, and the matching message box. Any other
	/// result only starts the fight for a fight-up purchase. buyItem is cleared at the end in every
	/// case.
	/// </summary>
	public void BuyResult(DBError result)
	{
		if (result == DBError.ItemBuyOk)
		{
			if(buyItem != null)
			{
				ITEM_CATEGORY category = buyItem.GetCategory();
				if (buyItem.IsInventory())
				{
					
					if(!achievementController.IsAchievementUnlocked("Ac.Shopaholic"))
					{
						achievementController.AddProgressAchievement("Ac.Shopaholic", 1, false);
					}
				}	
				
				// Plain cell purchases raise the cell counter without redrawing the inventory;
				// active cell purchases also refresh the panel and show their own message.
				if(category == ITEM_CATEGORY.PURCHASE_CELL)
				{
					dbUser.IncrementSettingsValueForKey(SETTINGS.INVENTORY_CELL_COUNT);
				}	
				else if(category == ITEM_CATEGORY.PURCHASE_ACTIVE_CELL)
				{
					dbUser.IncrementSettingsValueForKey(SETTINGS.INVENTORY_ACTIVE_CELL_COUNT);
					@global.panelController.SendMessageToCurrentPanel("UpdateInvenory");
					ShowBuySuccessMessageBoxWithText(LocalizationController.GetText("MessageBox.Header"), LocalizationController.GetText("MessageBox.BuyCell.Ok"));
				}
				else if(category == ITEM_CATEGORY.CHARACTER)
				{
					// The character's enum value is stored in the settings as a decimal string.
					dbUser.SelectCharacter(String.Format("{0}", (int)SelectCharacter.GetCharacterById(buyItem.GetId())));
				}
				AddBuyLog(buyItem.GetId(), buyItem.GetPrice());
				dbUser.UpdateSettings();
				if(category != ITEM_CATEGORY.USER_ICON)
				{
					dbUser.GetPlayerInfo();
				}

				// Nickname, VIP, fight-up and icon purchases put nothing into the warehouse, so
				// the inventory reload is skipped for them. Items with id 1 or 150 get no success
				// box.
				if(category != ITEM_CATEGORY.PURCHASE_NICK 
				   && category != ITEM_CATEGORY.VIP
				   && category != ITEM_CATEGORY.PURCHASE_FIGHT_UP
				   && category != ITEM_CATEGORY.USER_ICON)
				{
					dbWare.UpdateTovarSklad();
					@global.panelController.SendMessageToCurrentPanel("UpdateItemList");
					if(buyItem.GetId() != 1 && buyItem.GetId() != 150)
					{
						ShowBuySuccessMessageBoxWithText(LocalizationController.GetText("MessageBox.Header"), LocalizationController.GetText("Market.BuyItemOkMobile"));
					}				
				}

				if(category == ITEM_CATEGORY.PURCHASE_NICK)
				{
					SaveNickName();
				}
				else if (category == ITEM_CATEGORY.PURCHASE_FIGHT_UP)
				{
					StartNewFight();
				}
				else if(category == ITEM_CATEGORY.VIP)
				{
					ShowBuySuccessMessageBoxWithText(LocalizationController.GetText("MainMenu.GetVip"), LocalizationController.GetText("MessageBox.BuyVip.Ok"));
				}
			}
		}
		else if(buyItem != null && buyItem.GetCategory() == ITEM_CATEGORY.PURCHASE_FIGHT_UP)
		{
			StartNewFight();			
		}
		buyItem = null;
	}

	private void ShowBuySuccessMessageBoxWithText(string header, string text)
	{
		@global.messageBoxController.ShowBuySuccess(header, text);
	}
	
	/// <summary>
	/// Writes one entry to the key BL followed by the current index, with the item id, price, money
	/// left and server time joined by underscores, then moves the index on by 1 with
	/// Utils.MAX_BUY_LOG as its bound.
	/// </summary>
	public void AddBuyLog(int itemId, float price)
	{
		DateTime serDT = dbUser.GetServerDateTime();
		string bl = string.Format("{0}_{1}_{2}_{3}", itemId, price, dbUser.GetMoney(), serDT.ToString());
		dbUser.SetSettingsValueForKey(string.Format("BL{0}", dbUser.GetSettingsValueAsInt(METRIC.BUY_LOG_INDEX)), bl);
		dbUser.IncrementSettingsValueForKey(METRIC.BUY_LOG_INDEX, 1, Utils.MAX_BUY_LOG);
		dbUser.UpdateSettings();
	}

	public void UpdateUserItemsResult()
	{
		FindSlotForUserItems();
	}
	
	public bool IsMainMenu()
	{
		return mainMenu != null;
	}

	public AchievementController GetAchievementController()
	{
		return achievementController;
	}
	
	/// <summary>
	/// Returns an empty string when no entry matches, which LoadLevel then uses as the scene name.
	/// </summary>
	public string GetFullSceneName(string levelName)
	{
		for(int i = 0; i < levelsName.Length; i++)
		{
			if(levelsName[i].Contains(levelName + "_"))
			{
			   return levelsName[i];
			}
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Same matching rule as GetFullSceneName, returning the position, or -1 when no entry matches.
	/// </summary>
	public int GetIndexOfLevelName(string levelName)
	{
		for(int i = 0; i < levelsName.Length; i++)
		{
			if(levelsName[i].Contains(levelName + "_"))
			{
				return i;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Keeps the text before the first underscore: SmallArena_1 becomes SmallArena, and a name with
	/// no underscore comes back unchanged.
	/// </summary>
	public string GetShortSceneName(string fullName)
	{

		int inx = fullName.IndexOf("_", 0);
		if(inx < 0)
		{
			return fullName;
		}
		return fullName.Substring(0, inx);
	}
	
	private void UnloadSceneAssetBundles()
	{
		if(arenaAssetBundle != null)
		{
			// Unload(false) frees the bundle but keeps the objects already loaded from it.
			arenaAssetBundle.Unload(false);
			arenaAssetBundle = null;
		}
	}
	
	/// <summary>
	/// On a download error it disconnects and goes back to the menu. Otherwise it keeps the bundle
	/// so the next load can free it, pauses the message queue and loads the scene.
	/// </summary>
	private IEnumerator LoadArena()
	{
		// Version 0 is passed to the cache, so a cached copy of this scene bundle is reused
		// whenever one exists.
		downloadWWW = WWW.LoadFromCacheOrDownload(AssetbundleBaseURL() + (currentLevelName) + ".unity", 0);	
		yield return downloadWWW;
		if(downloadWWW.error != null)
		{
			Debug.LogError (downloadWWW.error);
			networkController.Disconnect();
			LoadMenuLevel();
			yield break;			
		}
		arenaAssetBundle = downloadWWW.assetBundle;
		downloadWWW = null; 
		PhotonNetwork.isMessageQueueRunning = false;	
		Application.LoadLevel(currentLevelName);
	}
	
	public string AssetbundleBaseURL()
	{	
		return "https://content.example/unity/ImHero/ScenesAssetBundles/";
	}
	
	/// <summary>
	/// Reads the characters bundle from the streaming assets, cached under characterBundleVersion,
	/// which must parse as an integer or Convert throws. A failed read starts a fresh attempt at
	/// once, with no limit and no delay.
	/// </summary>
	private IEnumerator LoadCharacters()
	{
		string fullPath = Path.Combine(Application.streamingAssetsPath , "Players1.unity3d");

		charactersDownloadWWW = WWW.LoadFromCacheOrDownload(fullPath, Convert.ToInt32(characterBundleVersion));
		yield return charactersDownloadWWW;
		if(charactersDownloadWWW.error != null)
		{
			Debug.LogError (charactersDownloadWWW.error);
			StartCoroutine(LoadCharacters());
			yield break;			
		}
		
		charactersAssetBundle = charactersDownloadWWW.assetBundle;
		if(charactersAssetBundle == null)
		{
			Debug.LogError("Empty characters bundle!");
		}
		charactersDownloadWWW = null;
		
		
		// The items bundle is loaded after the characters bundle and not in parallel;
		// OnLevelWasLoaded covers the case where only the items bundle is missing.
		if(itemsAssetBundle == null)
		{			
			StartCoroutine(LoadItems());
		}

	}

	private IEnumerator LoadItems()
	{
		string fullPath = Path.Combine(Application.streamingAssetsPath , "Items1.unity3d");
		
		itemsDownloadWWW = WWW.LoadFromCacheOrDownload(fullPath, Convert.ToInt32(itemsBundleVersion));
		yield return itemsDownloadWWW;
		if(itemsDownloadWWW.error != null)
		{
			Debug.LogError (itemsDownloadWWW.error);
			StartCoroutine(LoadItems());
			yield break;			
		}
		
		itemsAssetBundle = itemsDownloadWWW.assetBundle;
		if(itemsAssetBundle == null)
		{
			Debug.LogError("Empty items bundle!");
		}
		else
		{
			// The instantiated items prefab becomes a child of this persistent object, so it
			// survives scene changes and Update can then build userItemsIdToModel from it.
			UnityEngine.Object asset = itemsAssetBundle.LoadAsset("_ItemsPrefabs");
			
			GameObject itemsGo = (GameObject)Instantiate(asset, Vector3.zero, Quaternion.identity);
			itemsGo.transform.parent = transform;
		}

		itemsDownloadWWW = null;
	}


	/// <summary>
	/// Needs the characters bundle; check IsContentLoaded first, because a null bundle throws here.
	/// </summary>
	public UnityEngine.Object GetPlayerPrefab(string prefabName)
	{
		return charactersAssetBundle.LoadAsset(prefabName);
	}

	public Transform GetDroppedMoneyPrefab()
	{
		return droppedMoneyPrefab;
	}
	
	public string CharacterAssetbundleBaseURL()
	{	
		return "https://content.example/unity/ImHero/PlayersAssetBundles/";
	}
	
	public Item GetVipItem()
	{				
		return dbItems.GetVipItem();
	}
	
	public Item GetBuyNickNameItem()
	{
		return dbItems.GetBuyNickNameItem();
	}
	
	public Item GetBuyUserIconItem()
	{
		return null;
	}
	
	public Item GetBuyCellItem()
	{
		return dbItems.GetBuyCellItem();
	}

	public Item GetBuyActiveCellItem()
	{
		return dbItems.GetBuyActiveCellItem();
	}

	public Item GetFightUpItem()
	{
		return dbItems.GetFightUpItem();
	}

	public Item GetCharacterItemByType(CHARACTER type)
	{
		return dbItems.GetCharacterItemByType(type);
	}
	
	/// <summary>
	/// Runs every five seconds during online levels only. It compares the wall clock with the tick
	/// counter over the same interval and counts an error when the ticks exceed the wall time by
	/// more than 30%.
	/// </summary>
	private void InvSpeedHack()
	{
		if(levelController == null)
			return;

		if(checkSpeedHack || PhotonNetwork.offlineMode)
		{
			return;
		}
		
		TimeSpan timeResult = System.DateTime.Now - olddt;
		olddt = System.DateTime.Now;

		long ticTime = System.Environment.TickCount - oldTick;
		oldTick = System.Environment.TickCount;
		
		// Example: 5000 ms of wall time allows up to 6500 ticks; 7000 ticks counts one error.
		double sd = timeResult.TotalMilliseconds * 1.3f;
		if(sd < (double)ticTime)
		{
			errorCount ++;
		}
		// The sixth error writes the metric once, resets the count and sets checkSpeedHack, which
		// stops both detectors for the session.
		if(errorCount > 5)
		{
			dbUser.IncrementSettingsValueForKey(METRIC.CHEAT_SPEED_HACK);
			dbUser.UpdateSettings();		
			errorCount = 0;
			checkSpeedHack = true;
		}
	}

	/// <summary>
	/// Callback of the library speed hack detector; like InvSpeedHack it records at most one metric
	/// per session and ignores offline play.
	/// </summary>
	void OnSpeedHackDetected()
	{
		if(checkSpeedHack || PhotonNetwork.offlineMode)
		{
			return;
		}
		dbUser.IncrementSettingsValueForKey(METRIC.CHEAT_SPEED_HACK2);
		dbUser.UpdateSettings();
		checkSpeedHack = true;
	}

	void OnInjectionDetected()
	{
	}

	/// <summary>
	/// The counter runs 0, 1, 2 and back to 0, so data is written on the first call and then on
	/// every third: calls 1, 4, 7 and so on.
	/// </summary>
	public void SendMemoryCheatMetric(string data)
	{
		if(sendFSocialMemoryMetricCounter == 0)
		{
			dbUser.SetSettingsValueForKey(METRIC.CHEAT_MEMORY, data);
			dbUser.UpdateSettings();
		}
		++sendFSocialMemoryMetricCounter;
		if(sendFSocialMemoryMetricCounter >= 3)
		{
			sendFSocialMemoryMetricCounter = 0;
		}
	}

	public void SendLogicCheatMetric(string data)
	{
		dbUser.SetSettingsValueForKey(METRIC.CHEAT_LOGIC, data);
		dbUser.UpdateSettings();
	}

	/// <summary>
	/// Same throttle with a cycle of five: a metric is written on calls 1, 6, 11 and so on.
	/// </summary>
	private void SavesAlterationDetected()
	{
		if(sendFSocialPrefsMetricCounter == 0)
		{
			dbUser.SetSettingsValueForKey(METRIC.CHEAT_MEMORY, "Gc_pr");
			dbUser.UpdateSettings();
		}
		++sendFSocialPrefsMetricCounter;
		if(sendFSocialPrefsMetricCounter >= 5)
		{
			sendFSocialPrefsMetricCounter = 0;
		}
	}

	/// <summary>
	/// Records the memory metric, subject to its throttle, and leaves any running level for the
	/// menu.
	/// </summary>
	private void OnCheatingDetected()
	{
		string fsocDat = "Gc";
		Debug.LogError("OnCheatingDetected");
		
		SendMemoryCheatMetric(fsocDat);
		
		if(levelController != null)
		{
			networkController.Disconnect();
			LoadMenuLevel();
		}
	}

	/// <summary>
	/// Saves only a real change and updates lastNickName first, so a later LoadLevel keeps the new
	/// name.
	/// </summary>
	public void SaveNickName()
	{
		if(IsNickChanged())
		{
			lastNickName = nickName;
			dbUser.SetNickName(nickName);
		}
	}
	
	/// <summary>
	/// The item is charged only when the user component accepts the nickname.
	/// </summary>
	public void BuyNickName(Item item)
	{
		SetBuyItem(item);
		if(dbUser.BuyNickName(nickName))
		{
			dbUser.BuyItem(item);
		}
	}
	
	/// <summary>
	/// A change counts only when the name is not null or blank, differs from the last saved one and
	/// does not contain the character this check excludes.
	/// </summary>
	public bool IsNickChanged()
	{
		return nickName != null && ((string)nickName).Trim() != string.Empty && lastNickName != nickName && !((string)nickName).Contains("\uF05D");
	}

	public string GetNickName()
	{
		return nickName;
	}
	
	public void SetNickName(string name)
	{
		nickName = name;
	}

	public void BuyVIP(Item item)
	{
		SetBuyItem(item);
		dbUser.BuyVIP();
	}
	
	/// <summary>
	/// Full screen is left first so the page function being called can be seen.
	/// </summary>
	public void ExternalWebCall(string name)
	{
		if(Screen.fullScreen)
		{
			Screen.fullScreen = false;
		}

		Application.ExternalCall(name);
	}

	/// <summary>
	/// Errors and exceptions are shown red and every other log type white. Messages pile up until
	/// ClearConsoleMessages is called.
	/// </summary>
	private void HandleLog(string logString, string stackTrace, LogType type)
	{
		ConsoleMessage message = new ConsoleMessage();
		message.text = logString;
		message.stackText = stackTrace;
		message.color = (type == LogType.Error || type == LogType.Exception) ? Color.red : Color.white;
		
		consoleMessages.Add(message);
	}

	public void ClearConsoleMessages()
	{
		consoleMessages.Clear ();
	}

	public int GetConsoleMessageCount()
	{
		return consoleMessages.Count;
	}

	/// <summary>
	/// Returns null when the entry is not a ConsoleMessage; an index outside the list throws.
	/// </summary>
	public ConsoleMessage GetConsoleMessage(int index)
	{
		return consoleMessages[index] as ConsoleMessage;
	}
	
	/// <summary>
	/// Usable only after Update has built the map once the items bundle has loaded; before that the
	/// map is null and this throws.
	/// </summary>
	public UserItemsPrefabs GetUserItemModelById(int id)
	{
		return (UserItemsPrefabs)userItemsIdToModel[id];
	}
	
	public UserItemPrefab GetUserItemDataById(int id)
	{
		return (UserItemPrefab)userItemsIdToData[id];
	}

	public ICollection GetUserItemsCollection()
	{
		return userItemsIdToData.Values;
	}
	
	/// <summary>
	/// Keeps a level range of up to four steps ending at maxLevel. The lower end is clamped to 1,
	/// and when it reaches the top helmet level it drops to that level minus 3. Example: top level
	/// 10 and maxLevel 15 gives 12, which becomes 7, so levels 7 to 15; maxLevel 2 gives 1 to 2.
	/// </summary>
	public ArrayList GetBotHelmetList(int maxLevel)
	{
		ArrayList arr = new ArrayList();
		int minLevel = maxLevel - 3;
		if (minLevel < 1)
			minLevel = 1;
		else if (minLevel >= maxHelmetLevel)
			minLevel = maxHelmetLevel - 3;
		foreach(UserItemPrefab s in userItemsIdToData.Values)
		{
			if(s.autoActivated && !s.ignoreByBot && Utils.IsHelmet(s.DBid) && s.level >= minLevel && s.level <= maxLevel
				&& s.IsAvailable())
			{
				arr.Add(s);
			}
		}
		return arr;
	}
	
	/// <summary>
	/// No lower level bound here: any auto-activated, available item at or below maxLevel that bots
	/// may use is included.
	/// </summary>
	public ArrayList GetBotItemList(int maxLevel)
	{
		ArrayList arr = new ArrayList();
		foreach(UserItemPrefab s in userItemsIdToData.Values)
		{
			if(s.autoActivated && !s.ignoreByBot && Utils.IsItem(s.DBid) && s.level <= maxLevel && s.IsAvailable())
			{
				arr.Add(s);
			}
		}
		return arr;
	}
	
	/// <summary>
	/// type 0 takes any weapon with damage, 1 one-handed swords, 2 axes and 3 two-handed weapons. A
	/// boss only gets weapons with a duration above 0. The level range is clamped the same way as
	/// for helmets, using the top weapon level.
	/// </summary>
	public ArrayList GetBotWeaponList(int maxLevel, int type, bool boss)
	{
		ArrayList arr = new ArrayList();
		int minLevel = maxLevel - 3;
		if (minLevel < 1)
			minLevel = 1;
		else if (minLevel >= maxWeaponLevel)
			minLevel = maxWeaponLevel - 3;
		foreach(UserItemPrefab s in userItemsIdToData.Values)
		{
			if(!s.ignoreByBot && s.damage > 0)
			{
				if(type == 0 || (type == 1 && Utils.IsOneHandedSword(s.DBid)) 
				   || (type == 2 && Utils.IsAxe(s.DBid)) || (type == 3 && Utils.IsTwoHandedWeapon(s.DBid)))
				{
					if(s.level >= minLevel && s.level <= maxLevel)
					{
						if(!boss || (boss && s.duration > 0))
						{
							if(s.IsAvailable())
							{
								arr.Add(s);
							}
						}
					}
				}
			}
		}
		return arr;
	}
	
	/// <summary>
	/// Any available piece with a shield value counts, with the level range clamped against the top
	/// shield level as in the other bot lists.
	/// </summary>
	public ArrayList GetBotShieldList(int maxLevel)
	{
		ArrayList arr = new ArrayList();
		int minLevel = maxLevel - 3;
		if (minLevel < 1)
			minLevel = 1;
		else if (minLevel >= maxShieldLevel)
			minLevel = maxShieldLevel - 3;
		foreach(UserItemPrefab s in userItemsIdToData.Values)
		{
			if(!s.ignoreByBot && s.shieldValue > 0 && s.IsAvailable() && s.level >= minLevel && s.level <= maxLevel)
			{
				arr.Add(s);
			}
		}
		return arr;
	}
	
	/// <summary>
	/// An exact level match; availability is checked for each item.
	/// </summary>
	public ArrayList GetItemsByLevel(int level)
	{
		ArrayList arr = new ArrayList();
		foreach(UserItemPrefab s in userItemsIdToData.Values)
		{
			if(s.level == level && s.IsAvailable())
			{
				arr.Add(s);
			}
		}
		return arr;
	}
	
	/// <summary>
	/// Walks the enum from WARRIOR up to, not including, MAX_CHARACTERS, so every skin must sit in
	/// that range. Skins whose unlock level is at or below the given level are kept.
	/// </summary>
	public ArrayList GetBotSkinList(int level)
	{
		ArrayList arr = new ArrayList();
		for(CHARACTER chr = CHARACTER.WARRIOR; chr < GetMaxCharacters(); ++chr)
		{
			if(GetLevelForSkin(chr) <= level)
			{
				arr.Add(chr);
			}
		}
		return arr;
	}
	
	public CHARACTER GetMaxCharacters()
	{
		return CHARACTER.MAX_CHARACTERS;
	}
	
	public void UpdateFightsList()
	{
		if(mainMenu != null)
		{
			mainMenu.UpdateFightsList();
		}
	}
	
	/// <summary>
	/// Analytics errors are logged and swallowed, so a metric never breaks the calling code. The
	/// string overload sends a label with value 1.
	/// </summary>
	public void SendMetric(string category, string name, int value)
	{
		try
		{
			GoogleAnalytics.Client.SendEventHit(category, name, string.Empty, value);
		}
		catch(Exception exc)
		{
			Debug.LogError(exc.Message);
		}
	}

	public void SendMetric(string category, string name, string label)
	{
		try
		{
			GoogleAnalytics.Client.SendEventHit(category, name, label, 1);
		}
		catch(Exception exc)
		{
			Debug.LogError(exc.Message);
		}
	}

	public void SendScreenMetric(string name)
	{
		try
		{
			GoogleAnalytics.Client.SendScreenHit(name);
		}
		catch(Exception exc)
		{
			Debug.LogError(exc.Message);
		}
	}

	/// <summary>
	/// Returns the highest level whose threshold the experience reaches, from 1 to 20. Example:
	/// 60000 reaches 50000 but not 100000, so the level is 6; anything below 200 is level 1.
	/// </summary>
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt GetLevelByExpirience(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt exp)
	{
		if(exp >= 5150000)
		{
			return 20;
		}
		else if(exp >= 4500000)
		{
			return 19;
		}		
		else if(exp >= 3900000)
		{
			return 18;
		}		
		else if(exp >= 3350000)
		{
			return 17;
		}		
		else if(exp >= 2800000)
		{
			return 16;
		}		
		else if(exp >= 2300000)
		{
			return 15;
		}		
		else if(exp >= 1850000)
		{
			return 14;
		}		
		else if(exp >= 1450000)
		{
			return 13;
		}		
		else if(exp >= 1100000)
		{
			return 12;
		}		
		else if(exp >= 800000)
		{
			return 11;
		}		
		else if(exp >= 550000)
		{
			return 10;
		}		
		else if(exp >= 350000)
		{
			return 9;
		}		
		else if(exp >= 200000)
		{
			return 8;
		}		
		else if(exp >= 100000)
		{
			return 7;
		}		
		else if(exp >= 50000)
		{
			return 6;
		}		
		else if(exp >= 20000)
		{
			return 5;
		}		
		else if(exp >= 5000)
		{
			return 4;
		}
		else if(exp >= 1000)
		{
			return 3;
		}
		else if(exp >= 200)
		{
			return 2;
		}
		else
		{
			return 1;
		}
	}
	
	/// <summary>
	/// Gives back the threshold GetLevelByExpirience uses for each level; levels of 20 or more
	/// return the top threshold and levels of 1 or less return 1.
	/// </summary>
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt GetExpirienceByLevel(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt level)
	{
		if(level >= 20)
		{
			return 5150000;
		}
		else if(level == 19)
		{
			return 4500000;
		}
		else if(level == 18)
		{
			return 3900000;
		}
		else if(level == 17)
		{
			return 3350000;
		}
		else if(level == 16)
		{
			return 2800000;
		}
		else if(level == 15)
		{
			return 2300000;
		}
		else if(level == 14)
		{
			return 1850000;
		}
		else if(level == 13)
		{
			return 1450000;
		}
		else if(level == 12)
		{
			return 1100000;
		}
		else if(level == 11)
		{
			return 800000;
		}
		else if(level == 10)
		{
			return 550000;
		}
		else if(level == 9)
		{
			return 350000;
		}
		else if(level == 8)
		{
			return 200000;
		}
		else if(level == 7)
		{
			return 100000;
		}
		else if(level == 6)
		{
			return 50000;
		}
		else if(level == 5)
		{
			return 20000;
		}
		else if(level == 4)
		{
			return 5000;
		}
		else if(level == 3)
		{
			return 1000;
		}
		else if(level == 2)
		{
			return 200;
		}
		else
		{
			return 1;
		}
	}
	
	/// <summary>
	/// The text key is Rank followed by the level number, for example Rank6.
	/// </summary>
	public string GetUserRank()
	{
		return LocalizationController.GetText("Rank" + GetUserLevel());
	}

	/// <summary>
	/// Each returned value is the percentage listed above divided by ten; skins not listed get 0.
	/// </summary>
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat GetSpeedBonusForSkin(CHARACTER skin)
	{
		// 5% - elven girl and skeleton
		// 10% - goblin
		// 2% - gladiator
		// 0% - all other skins
		// 6% - rat
		// 2% - guard
		// 1% - knigt

		CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat a = 0F;
		if(skin == CHARACTER.GOBLIN)
		{
			a = 1F;
		}
		else if(skin == CHARACTER.FEMALE_ELVEN || skin == CHARACTER.SKELETON)
		{
			a = 0.5F;
		}
		else if(skin == CHARACTER.GLADIATOR)
		{
			a = 0.2F;
		}
		else if(skin == CHARACTER.RATKIN)
		{
			a = 0.6F;
		}
		else if (skin == CHARACTER.GUARD)
		{
			a = 0.2F;
		}
		else if(skin == CHARACTER.KNIGHT)
		{
			a = 0.1F;
		}
		return a;
	}

	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt GetStartHealthForSkin(CHARACTER skin)
	{
		// 80% - all 
		// 50% - goblin
		// 70% - elven girl
		// 90% - gladiator
		// 95% - warrior old
		// 140% - undead
		// 100% - rat
		// 110% - guard
		// 120% - knight


		CodeStage.AntiCheat.ObscuredTypes.ObscuredInt a = 80;
		if(skin == CHARACTER.GOBLIN)
		{
			a = 50;
		}
		else if(skin == CHARACTER.FEMALE_ELVEN)
		{
			a = 70;
		}
		else if(skin == CHARACTER.GLADIATOR)
		{
			a = 90;
		}
		else if(skin == CHARACTER.ANCIENT_WARRIOR)
		{
			a = 95;
		}
		else if(skin == CHARACTER.UNDEAD)
		{
			a = 140;
		}
		else if(skin == CHARACTER.RATKIN)
		{
			a = 100;
		}
		else if(skin == CHARACTER.GUARD)
		{
			a = 110;
		}
		else if(skin == CHARACTER.KNIGHT)
		{
			a = 120;
		}
		return a;
	}

	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt GetStartDefenseForSkin(CHARACTER skin)
	{
		// 0% - default
		// 5% - old warrior
		// 5% - undead
		// 8% - rat
		// 10% - guard
		// 15% - knight
		CodeStage.AntiCheat.ObscuredTypes.ObscuredInt a = 0;
		if(skin == CHARACTER.ANCIENT_WARRIOR)
		{
			a = 5;
		}
		else if(skin == CHARACTER.UNDEAD)
		{
			a = 5;
		}
		else if(skin == CHARACTER.RATKIN)
		{
			a = 8;
		}
		else if(skin == CHARACTER.GUARD)
		{
			a = 10;
		}
		else if(skin == CHARACTER.KNIGHT)
		{
			a = 15;
		}
		return a;
	}

	public bool IsAllowHelmetForSkin(CHARACTER skin)
	{
		// allow helmet for all skin except undead, rat, guard, knight
		return (!(skin == CHARACTER.UNDEAD) && !(skin == CHARACTER.RATKIN) && !(skin == CHARACTER.GUARD) && !(skin == CHARACTER.KNIGHT));
	}

	/// <summary>
	/// Unlock level of each skin; any skin not listed, WARRIOR among them, is available from level
	/// 1. GetBotSkinList uses it.
	/// </summary>
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt GetLevelForSkin(CHARACTER skin)
	{
		CodeStage.AntiCheat.ObscuredTypes.ObscuredInt a = 1;
		if(skin == CHARACTER.FEMALE_ELVEN)
		{
			a = 2;
		}
		else if(skin == CHARACTER.GOBLIN)
		{
			a = 3;
		}
		else if(skin == CHARACTER.SKELETON)
		{
			a = 4;
		}
		else if(skin == CHARACTER.GLADIATOR)
		{
			a = 5;
		}
		else if(skin == CHARACTER.ANCIENT_WARRIOR)
		{
			a = 6;
		}
		else if(skin == CHARACTER.UNDEAD)
		{
			a = 7;
		}
		else if(skin == CHARACTER.RATKIN)
		{
			a = 8;
		}
		else if(skin == CHARACTER.GUARD)
		{
			a = 9;
		}
		else if(skin == CHARACTER.KNIGHT)
		{
			a = 10;
		}
		return a;
	}
	
	/// <summary>
	/// Skins not listed are male.
	/// </summary>
	public GENDER GetGenderBySkin(CHARACTER skin)
	{
		if(skin == CHARACTER.FEMALE_ELVEN || skin == CHARACTER.FEMALE_WARRIOR)
		{
			return GENDER.female;
		}
		else if(skin == CHARACTER.UNDEAD || skin == CHARACTER.SKELETON || skin == CHARACTER.KNIGHT)
		{
			return GENDER.unknown;
		}
		return GENDER.male;
	}

	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt GetUserLevel()
	{
		return GetLevelByExpirience(GetDBUser().GetExpirience());
	}
	
	public int GetUserLowerLevel()
	{
		return GetLowerLevelByLevel((int)global.gameController.GetUserLevel());
	}
	
	/// <summary>
	/// One level below, but never under 1: 5 gives 4, and both 1 and 0 give 1.
	/// </summary>
	public int GetLowerLevelByLevel(int userLevel)
	{
		int res = userLevel - 1;
		if (res <= 0)
			res = 1;
		return res;
	}
	
	public int GetUserHighLevel()
	{
		return GetHighLevelByLevel((int)global.gameController.GetUserLevel());
	}
	
	/// <summary>
	/// One level above with no upper bound, so level 20 gives 21.
	/// </summary>
	public int GetHighLevelByLevel(int userLevel)
	{
		return userLevel + 1;
	}

	/// <summary>
	/// Checks run in order and only the first failure shows a message: no equipped weapon, two
	/// equipped items of one replaceable category, then a helmet on a skin that may not wear one.
	/// </summary>
	public bool IsPlayerCanStartLevel()
	{
		if(!IsUserHaveActiveWeapon())
		{
			global.messageBoxController.ShowOutOfWeapon();
			return false;
		}
		else if(IsHaveActiveItemsWithOneCategory())
		{
			global.messageBoxController.ShowStandart(LocalizationController.GetText("Fights.TwoHelmets.MessageBox.Header"), LocalizationController.GetText("Fights.TwoHelmets.MessageBox.Text"));						
			return false;
		}
		else if(!IsAllowHelmetForSkin((CHARACTER)(int)dbUser.GetSkinValue()) && IsUserHaveActiveHelmet())
		{
			global.messageBoxController.ShowStandart(LocalizationController.GetText("Fights.CantUseHelmet.MessageBox.Header"), LocalizationController.GetText("Fights.CantUseHelmet.MessageBox.Text"));						
			return false;
		}
		return true;
	}

	/// <summary>
	/// Each Quest object's name, from index 5 on, must parse as its 1-based number, which gives its
	/// position in the array. Example: number 3 goes to quests[2]. The numbers must run from 1 to
	/// the number of quests with no gaps, or the index goes out of range; a repeated number is
	/// logged and the later object wins.
	/// </summary>
	private void InitQuests()
	{
		Quest[] objs = FindObjectsOfType(typeof(Quest)) as Quest[];
		quests = new Quest[objs.Length];
		for(int i = 0; i < objs.Length; i++)
		{
			string levelNumberStr = objs[i].name.Substring(5);
			int levelNumber = Convert.ToInt32(levelNumberStr) - 1;
			if(quests[levelNumber] != null)
			{
				Debug.LogError("Quest already used! No: " + levelNumberStr);
			}
			quests[levelNumber] = objs[i];
			quests[levelNumber].SetNumber(levelNumber + 1);
		}		
	}
	
	public Quest[] GetQuests()
	{
		return quests;
	}
	
	/// <summary>
	/// Runs every frame in a level and does nothing with no active, finished or failed quest or
	/// without a spawned current player.
	/// </summary>
	private void CheckQuests()
	{
		MonoPlayer player = levelController.GetCurrentPlayer();
		if(currentQuest == null || currentQuest.IsFinished() || levelController == null
		   || player == null || currentQuest.failed)
			return;
		
		switch(currentQuest.type)
		{
		// A training quest finishes only when the training is over and no message box is open.
		case QUEST_TYPE.TRANING: 
			if(levelController.IsTraningFinished()
			   && !@global.messageBoxController.IsMessageBoxShowed())
				FinishQuest();
			break;
		// All these types finish when the player's own kills reach the quest limit.
		case QUEST_TYPE.KILL_NUMBER_OF_BOTS:
		case QUEST_TYPE.DUEL: 
		case QUEST_TYPE.BOSS:
		case QUEST_TYPE.WITHOUT_SHIELD:
		case QUEST_TYPE.MIDNIGHT_WARRIOR: 
		case QUEST_TYPE.BREAKING_BAD:
			if(player.GetStats().kills >= currentQuest.limit)
				FinishQuest();
			break;
		// The player must reach the limit first; any other active player reaching it first fails
		// the quest.
		case QUEST_TYPE.CHAMPION:
			if(player.GetStats().kills >= currentQuest.limit)
				FinishQuest();
			else
			{
				foreach(MonoPlayer p in levelController.GetActivePlayers())
				{
					if(p != player && p.GetStats().kills >= currentQuest.limit)
						FailedQuest();
				}
			}
			break;
		case QUEST_TYPE.COLLECT_COINS:
			if(player.GetStats().money >= currentQuest.limit)
				FinishQuest();
			break;
		// Team stats may be null, for example before teams exist, in which case nothing happens
		// this frame.
		case QUEST_TYPE.TEAM_PLAY_KILLS:
			STATS_DATA teamStats = levelController.GetPlayerTeamStats();
			if(teamStats != null && teamStats.kills >= currentQuest.limit)
			{
				FinishQuest();
			}
			break;
		// Fails when the player has spawned and then died. Finishes once every enemy group has
		// been cleared and at most one active player, the player, is left.
		case QUEST_TYPE.TEST:
			if(levelController != null)
			{
				if(levelController.GetCurrentPlayer().IsDead()
				   && levelController.GetCurrentPlayer().IsSpawned())
				{
					FailedQuest();
				}
				else if(questBotGroupIndex >= currentQuest.enemiesGroup.Length
				        && levelController.GetActivePlayers().Length <= 1)
				{
					FinishQuest();
				}
			}
			break;
		// Whichever team reaches the kill limit first decides the result; the player's team is
		// checked first.
		case QUEST_TYPE.TEAMPLAY_CHAMPION:
			STATS_DATA teamPlayerStats = levelController.GetPlayerTeamStats();
			STATS_DATA enemyStats = levelController.GetEnemyTeamStats();
			if(teamPlayerStats != null && enemyStats != null)
			{
				if(teamPlayerStats.kills >= currentQuest.limit)
				{
					FinishQuest();
				}
				else if(enemyStats.kills >= currentQuest.limit)
				{
					FailedQuest();
				}
			}
			break;
		} 
	}

	/// <summary>
	/// Marks the quest finished so CheckQuests stops, then lets the level show the result.
	/// </summary>
	private void FinishQuest()
	{
		currentQuest.Finish();
		levelController.FinishQuest();
	}
	
	/// <summary>
	/// Sets failed so later CheckQuests calls return early.
	/// </summary>
	private void FailedQuest()
	{
		currentQuest.failed = true;
		
		levelController.FailedQuest();
	}
	
	/// <summary>
	/// True for an empty quest list as well.
	/// </summary>
	public bool IsAllQuestsFinished()
	{
		for(int i = 0; i < quests.Length; i++)
		{
			if(!quests[i].IsFinished())
				return false;
		}
		return true;
	}
	
	public Quest GetCurrentQuest()
	{
		return currentQuest;
	}
	
	/// <summary>
	/// Hands out the next bot index of the current group and moves the counter on: with three
	/// enemies it returns 0, 1, 2 and then -1 until RemoveQuestBot clears the group. With no quest
	/// it returns 0 each time.
	/// </summary>
	public int GetCurrentQuestBotIndex()
	{
		if(currentQuest == null)
		{
			return 0;
		}
		else if(questBotGroupIndex < currentQuest.enemiesGroup.Length && questBotIndex < currentQuest.enemiesGroup[questBotGroupIndex].enemies.Length)
		{
			return questBotIndex++;
		}		
		return -1;
	}
	
	/// <summary>
	/// Marks one bot of the current group as removed. When every bot of the group is removed, the
	/// next group starts from index 0.
	/// </summary>
	public void RemoveQuestBot(int botIndex)
	{
		if(currentQuest == null)
		{
			return;
		}
		if(questBotGroupIndex < currentQuest.enemiesGroup.Length)
		{
			currentQuest.enemiesGroup[questBotGroupIndex].enemies[botIndex].removed = true;
			for(int i = 0; i < currentQuest.enemiesGroup[questBotGroupIndex].enemies.Length; i++)
			{
				if(!currentQuest.enemiesGroup[questBotGroupIndex].enemies[i].removed)
				{
					// uncompleted group
					return;
				}
			}
			questBotIndex = 0;
			questBotGroupIndex++;
		}
	}
	
	/// <summary>
	/// With no quest every index gets battleBot; after the last group, or past the end of the
	/// current group, it returns null.
	/// </summary>
	public QuestBot GetQuestBotByIndex(int index)
	{
		if(currentQuest == null)
		{
			return battleBot;
		}
		
		if(questBotGroupIndex >= currentQuest.enemiesGroup.Length)
		{
			return null;
		}
		
		if(index >= currentQuest.enemiesGroup[questBotGroupIndex].enemies.Length)
		{
			return null;
		}
		
		return currentQuest.enemiesGroup[questBotGroupIndex].enemies[index];
	}
}
