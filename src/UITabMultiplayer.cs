/*
 * Drives the multiplayer window. When the window activates, it resets the selection, shows the
 * tutorial once, fills the create-battle controls from the network controller's settings and goes
 * online if the internet check already passes. Each frame, Update first watches the reachability
 * status and then the Photon connection state, acting only when one changes, and uses HideBattle
 * to switch between the connection labels and the battle tabs. In the lobby, UpdateFightList turns
 * the Photon room list into date-sorted UserHostData entries in fightsList and rebuilds one scroll
 * row per entry. Row clicks go to SelectBattle, whose second click on the same row calls JoinGame,
 * which finds the entry in fightsList by its hash.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Events;

//window with Multiplayer tab
public class UITabMultiplayer : UIBaseTab
{
    public Text connectionStatus; //conncetion status text
    public Text connectionStatusResult; //conncetion status result
	public Text battleStatistics; //statistics text
	public RectTransform scrollview; //scrollview with battle list
	public RectTransform createBattleButton; //not use
	public RectTransform content; //content container for scrollview
	public GameObject rowPrefab; //row prefab for battle list
	public Text levelText; //user level

    public Text userExpierienceText; //user expierience and needed expierience

	public Button joinButton; //join battle button
	public Text region; //region label
	public Image tableHeaderImage; //battle list header image

    public Button [] tabButtons; //all tab buttons

    public RectTransform[] tab1Elements; //all element on tab 1
    public RectTransform[] tab2Elements; //all elements on tab 2

    public Button startBattleButton; //start battle button

    public Dropdown gameModeDropdown; //dropdown for gamemodes
    public Text gameModeDropdownText; //selected gamemode text

    public Dropdown maxPlayersDropdown; //dropdown for maxplayers
    public Text maxPlayersDropdownText; //dropdown text for maxplayers

    public Dropdown maxBotsDropdown; //dropdown for max bot count
    public Text maxBotsDropdownText; //selected bot count

    public Toggle levelToggle; //level limit toggle

    public Text battleName; //battle name in create tab

    public Image arenaImage; //arena preview image
    public Text arenaText; //current arena

    /// <summary>
    /// Counts only rooms that pass the player, editor and hidden filters, so full rooms and rooms
    /// skipped later for their mode are still included; shown by UpdateFightStats.
    /// </summary>
    int fullRoomCount = 0; //count of full rooms
    /// <summary>
    /// Number of listed-or-full public rooms; UpdateFightList forces it to 1 when only the
    /// placeholder room is listed.
    /// </summary>
    int roomCount = 0; //count of rooms
    /// <summary>
    /// Update does nothing with Photon until the state differs from this value, so resetting it to
    /// Uninitialized forces the labels to refresh on the next frame.
    /// </summary>
    PeerState lastPeerState = PeerState.Uninitialized; //flag for last network state
    /// <summary>
    /// Same change-detection role as lastPeerState, for the reachability verifier status.
    /// </summary>
    InternetReachabilityVerifier.Status lastInternetStatus = InternetReachabilityVerifier.Status.PendingVerification;//flag for last internet state

    /// <summary>
    /// Holds only UserHostData entries; after sorting, its order matches the row order in content.
    /// </summary>
    ArrayList fightsList = new ArrayList(); //battle list
    int currentTab = 0; //current battle tab

    /// <summary>
    /// Parsed with the invariant culture into the oldest date the sort can meet, so entries given
    /// this time always land at the bottom of the list.
    /// </summary>
    string minTime = "1/1/1900 12:00:00 AM"; //minimal time (for fake room)

    //sort room infos list by time for  battle list
	public class SortItemsByDateTime : IComparer
	{
		int IComparer.Compare(object obj1, object obj2)
		{
            DateTime x = ((UserHostData)obj1).dateTime;
            DateTime y = ((UserHostData)obj2).dateTime;

            if (x > y)
                return -1;
            else if (x < y)
                return 1;
            else
                return 0;
        }
	}

    /// <summary>
    /// Holds a row's battleHash rather than a list position; -1 means nothing is selected and is
    /// also the value SelectBattle treats as "clear all".
    /// </summary>
    int selectedBattle = -1; //selected battle index

    /// <summary>
    /// Latches after the first genuine check so CheckInternetInBattle runs it at most once per
    /// instance.
    /// </summary>
    ObscuredBool checkInternet = false;
    /// <summary>
    /// Once set by a failed genuine check it stays set, so the blocked message box appears every
    /// time the window opens.
    /// </summary>
    ObscuredBool checkActivity = false;
    /// <summary>
    /// Handed to the blocked message box; its single listener sends the player back to the main
    /// menu when the box closes.
    /// </summary>
    UnityEvent onCloseBlockedMessageBoxEvent = new UnityEvent(); 

    #region UIBaseTab implementation
    //setup event listeners (one time)
    void Start() 
    {
        // Added once in Start, so repeated activations do not stack duplicate listeners.
        onCloseBlockedMessageBoxEvent.AddListener(BackToMainMenu);
    }

    //called when this window first become visible
    public override void OnBecomeActive() 
    {
        // Clears any earlier error text so the error branch in Update only reports new failures.
        @global.networkController.connectionErrorString = string.Empty;
        selectedBattle = -1;
        joinButton.interactable = false;
        startBattleButton.interactable = true;
        // Resetting both last-known states makes Update treat the current states as changes on its
        // next frame.
        lastPeerState = PeerState.Uninitialized;
        lastInternetStatus = InternetReachabilityVerifier.Status.PendingVerification;
        SetCurrentTab(0);
        // Battle controls stay hidden until Update sees the lobby state; SetCurrentTab above only
        // records which tab to show then.
        HideBattle(true);

        connectionStatus.gameObject.SetActive(true);
        connectionStatusResult.gameObject.SetActive(true);
        region.gameObject.SetActive(false);

        User user = @global.gameController.GetDBUser();
        StartCoroutine(CheckInternetInBattle());

        //Show tutorial
        if (user.GetSettingsValue(METRIC.SOCIAL_TRANING) == string.Empty)
        {
            user.SetSettingsValueForKey(METRIC.SOCIAL_TRANING, "1");
            user.UpdateSettings();

            @global.messageBoxController.ShowForceTraning();
        }

        // lastInternetStatus was just reset to PendingVerification, so this shows the pending text
        // until Update sees a new status.
        SetConnectionStatusText(LocalizationController.GetText(string.Format("internetStatus.{0}", (int)lastInternetStatus)));

        int level = (int)@global.gameController.GetUserLevel();
        levelText.text = string.Format("{0}", level);
        // Shows current experience against the amount for the next level, e.g. at level 3 against
        // GetExpirienceByLevel(4).
        userExpierienceText.text = string.Format("{0}: {1}/{2}", LocalizationController.GetText("MainMenu.Exp"), @global.gameController.GetDBUser().GetExpirience(), @global.gameController.GetExpirienceByLevel(level + 1));

        InitCreateBattleTab();

        if (InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified)
        {
            @global.networkController.GoOnline();
            StartCoroutine(LoadUserList());
        }

        PeerState status = PhotonNetwork.connectionStateDetailed;
        // Fills the list right away only if Photon is already in the lobby; otherwise the list
        // stays empty until UpdateFightList is called.
        if (status == PeerState.JoinedLobby)
            UpdateFightList();
    }

    //called when this window become invisible
    public override void OnBecomeInactive()
    {
        UnloadScrollView(); //clear battle list
        selectedBattle = -1;
        joinButton.interactable = false;
        // Leaving the window drops the Photon connection; OnBecomeActive goes online again.
        @global.networkController.Disconnect();
    }
    #endregion

    public void OnStartTraning()
    {
        @global.panelController.menu.PlayButtonClickSound();
        @global.gameController.SendScreenMetric("Multiplayer.StartTraning");
        @global.gameController.StartTraining();
    }

    //called each frame
	void Update()
    {
        // Runs before any early return below, so the back button works in every connection state.
        CheckBackButton();

        //update connection status
		InternetReachabilityVerifier.Status status = InternetReachabilityVerifier.Instance.status;
		// On a transition to verified, GoOnline and the user list load run once, and the frame
		// then continues into the Photon checks.
		if (status == InternetReachabilityVerifier.Status.NetVerified)
        {
            if (lastInternetStatus != status)
            {
                lastInternetStatus = status;
                @global.networkController.GoOnline();
                StartCoroutine(LoadUserList());
                connectionStatusResult.color = Color.white;
            }

        }
        else
        {
            // The Photon section below runs only while the internet is verified; any other status
            // returns here every frame.
            if (lastInternetStatus == status)
            {
                return;
            }
            lastInternetStatus = status;
            connectionStatusResult.text = LocalizationController.GetText(string.Format("internetStatus.{0}", (int)lastInternetStatus));

            // Error, Offline and Mismatch are drawn in red; other unverified states, such as
            // pending, stay white.
            if (status == InternetReachabilityVerifier.Status.Error || status == InternetReachabilityVerifier.Status.Offline || status == InternetReachabilityVerifier.Status.Mismatch)
                connectionStatusResult.color = Color.red;
            else
                connectionStatusResult.color = Color.white;
            

            return;
        }

        #region Photon Network

        PeerState connectionState = PhotonNetwork.connectionStateDetailed;
		// Labels and visibility change only on a Photon state change, not every frame.
		if (lastPeerState == connectionState) {
			return;
		}

		lastPeerState = connectionState;

		if (connectionState != PeerState.JoinedLobby) {

            Color textColor = Color.white;
			string text = LocalizationController.GetText ("Connection.InProgress");

			// Text priority: Disconnected shows "none"; otherwise a non-zero error number shows
			// the controller's error text in red; otherwise "in progress" in white.
			if (connectionState == PeerState.Disconnected) {
                text = LocalizationController.GetText("Connection.None");
            }
			else if (@global.networkController.connectionErrorNumber != 0) {
                text = @global.networkController.GetNetworkConnectionErrorText();
                textColor = Color.red;
            }

            connectionStatusResult.text = text;
            connectionStatusResult.color = textColor;
            HideBattle(true);
            // Refreshes the stats line with the counts kept from the last list build while the
            // battle UI is hidden.
            UpdateFightStats();

            connectionStatus.gameObject.SetActive(true);
            connectionStatusResult.gameObject.SetActive(true);
            region.gameObject.SetActive(false);

        }
        else
        {
            // In the lobby, the region label replaces the status labels and the current tab is
            // shown.
            SetConnectionStatusText(LocalizationController.GetText("Online"));
            connectionStatusResult.color = Color.green;
            HideBattle(false);

            connectionStatus.gameObject.SetActive(false);
            connectionStatusResult.gameObject.SetActive(false);
            region.gameObject.SetActive(true);
        }
        #endregion
    }

    /// <summary>
    /// A coroutine that does all its work before its single yield, so it finishes on the frame it
    /// starts.
    /// </summary>
    IEnumerator CheckInternetInBattle()
    {
        User user = @global.gameController.GetDBUser();
        
        if (!checkInternet)
        {
            // The genuine check runs only on platforms that support it; elsewhere checkInternet
            // stays false and the check is tried again on later activations.
            if (Application.genuineCheckAvailable)
            {
                checkInternet = true;
                if (!Application.genuine)
                {
                    // A failed check is written to the user's settings and saved, and
                    // checkActivity is latched so the block message follows.
                    user.SetSettingsValueForKey(METRIC.CHEAT_APP, "hack");
                    user.UpdateSettings();
                    checkActivity = true;
                }
            }
        }

        // Blocks when the server user list is verified and marks this user as blocked, or when the
        // genuine check has failed.
        if ((user.IsUserListVerified() && user.IsBlocked()) || checkActivity)
        {
            @global.messageBoxController.ShowBlocked(onCloseBlockedMessageBoxEvent);
        }

        yield return null;
    }

    void SetConnectionStatusText(string status)
    {
        // The region label is filled only once the internet is verified (or in the editor), using
        // the Photon cloud region enum value as a localization key.
        if(lastInternetStatus == InternetReachabilityVerifier.Status.NetVerified || Application.isEditor)
        {
            string text = LocalizationController.GetText(string.Format("Region.{0}", (int)PhotonNetwork.networkingPeer.CloudRegion));
            region.text = string.Format("{0}: {1}", LocalizationController.GetText("Region"), text);
        }
        connectionStatusResult.text = status;
    }

    //update battle statistics (room count, full rooms, players)
    void UpdateFightStats()
    {
        // Active, full and online player counts; the player total comes straight from Photon, not
        // from the filtered room list.
        battleStatistics.text = string.Format("{0}: {1}   {2}: {3}   {4}: {5}", LocalizationController.GetText("Fights.ActiveFights"), roomCount, LocalizationController.GetText("Fights.FullRoomCount"), fullRoomCount, LocalizationController.GetText("Fights.PlayerCount"), PhotonNetwork.countOfPlayers);
    }

    //show or hide battle elements
    void HideBattle(bool state)
    {
        // Passing true hides the header, tab buttons and both tabs; false shows the header and
        // buttons and only the current tab's elements.
        tableHeaderImage.gameObject.SetActive(!state);
        for (int i = 0; i < tabButtons.Length; i++)
            tabButtons[i].gameObject.SetActive(!state);

        if (state)
        {
            ShowTab1(false);
            ShowTab2(false);
        }
        else
        {
            if (currentTab == 0)
                ShowTab1(true);
            else
                ShowTab2(true);
        }
            
    }

    //update battle list
	public void UpdateFightList()
	{
        DateTime currentDateTime = @global.gameController.GetDBUser().GetServerDateTime();
        // Counters and list are cleared before the early return, so an inactive window or an arena
        // load leaves zero counts, but the old rows are not destroyed.
        roomCount = 0;
		fullRoomCount = 0;

        fightsList.Clear();

		if (!gameObject.activeSelf || @global.gameController.GetLevelSyncState() == LoadLevelState.LoadArenaLevel) {
			return;
		}

		#region Fill Room Info from network 
		string map = string.Empty;
        string gameMode = LocalizationController.GetText("GameMode.0");

        //get room list
        foreach (RoomInfo roomInfo in PhotonNetwork.GetRoomList())
        {
            // Empty rooms and the editor test room are dropped before counting, as are rooms that
            // set a "hidden" property.
            if (roomInfo.playerCount == 0 ||
               roomInfo.name == "#EDITOR_TEST") //skip room for editor tests on network
                continue;

            if (roomInfo.customProperties["hidden"] != null) //skip private rooms
                continue;

            roomCount++;

            // Full rooms count toward both totals but get no row.
            if (roomInfo.playerCount >= roomInfo.maxPlayers) //full room
            {
                fullRoomCount++;
                continue;
            }

            UserHostData hostData = new UserHostData();
            hostData.dateTime = DateTime.Parse(minTime, CultureInfo.InvariantCulture);

            map = LocalizationController.GetText("Arena." + roomInfo.customProperties["arena"]);

            // Rooms without a gameMode property, or with a value at or above MAX_GAME_MODE, are
            // skipped after roomCount was already incremented.
            if (roomInfo.customProperties["gameMode"] != null)
            {
                int mode = (int)roomInfo.customProperties["gameMode"];
                if (mode < (int)GAME_MODE.MAX_GAME_MODE)
                {
                    gameMode = LocalizationController.GetText(string.Format("GameMode.{0}", mode));
                }
                else //skip room with unknown modes
                {
                    continue;
                }
            }
            else //skip room without mode text
            { 
                continue;
            }

            string roomName = string.Empty;
            if (roomInfo.customProperties["roomName"] != null)
                roomName = ((string)roomInfo.customProperties["roomName"]).Trim();

            hostData.arena = (string)roomInfo.customProperties["arena"];
            hostData.roomNameText = roomName;
            hostData.arenaNameText = map;
            hostData.playerCountText = string.Format("{0}/{1}", roomInfo.playerCount, roomInfo.maxPlayers);
            hostData.gameModeText = gameMode;
            // This hash is the id that rows, SelectBattle and JoinGame use to find the entry
            // again.
            hostData.hash = roomInfo.GetHashCode();

            // When the room has no version property, the localized "old" text is stored, and
            // JoinGame then compares it with the game version.
            string fightVersion = LocalizationController.GetText("Fights.VersionOld");
            if (roomInfo.customProperties["version"] != null)
            {
                fightVersion = (string)roomInfo.customProperties["version"];
            }
            hostData.version = fightVersion;

            //Check room time
            DateTime updateTime;
            // Rooms with no parsable fightUpTime keep minTime and sort last.
            if (roomInfo.customProperties["fightUpTime"] != null && DateTime.TryParse((string)roomInfo.customProperties["fightUpTime"], CultureInfo.InvariantCulture, DateTimeStyles.None, out updateTime))
            {
                hostData.dateTime = updateTime;

                //If room updated day and current user day is different
                if (updateTime.Day != currentDateTime.Day)
                {
                    TimeSpan span = currentDateTime.Subtract(updateTime);
                    double hours = span.TotalHours;

                    //Set min date for skip rooms
                    if (hours > 24)
                        hostData.dateTime = DateTime.Parse(minTime, CultureInfo.InvariantCulture);
                }
            }

            hostData.room = roomInfo;

            // A levelLimit above zero makes the row show a level range and JoinGame enforce it.
            if (roomInfo.customProperties["levelLimit"] != null)
            {
                hostData.levelLimit = (int)roomInfo.customProperties["levelLimit"];
            }

            fightsList.Add(hostData);
		}
        #endregion

        //no battle
        if (fightsList.Count == 0)
        {   
            Arena defaultArena = @global.gameController.GetDefaultArena();

            //Add fake room
            UserHostData hostData = new UserHostData();
            hostData.dateTime = DateTime.Parse(minTime, CultureInfo.InvariantCulture);
            hostData.isFake = true;
            // Placeholder RoomInfo with an empty name; hash 0 identifies this row.
            hostData.room = new RoomInfo(string.Empty, null);

            map = defaultArena.GetLocalizedName();
            gameMode = LocalizationController.GetText(string.Format("GameMode.{0}", 0));

            hostData.arena = defaultArena.name;
            hostData.roomNameText = LocalizationController.GetText("Welcome");
            hostData.arenaNameText = map;
            // Shows FAKE_ROOM_BOT_COUNT over the default arena's max players, e.g. "3/8" if those
            // values were 3 and 8.
            hostData.playerCountText = string.Format("{0}/{1}", Utils.FAKE_ROOM_BOT_COUNT, defaultArena.GetMaxPlayers());
            hostData.gameModeText = gameMode;
            // Uses the game's own version so the row never looks incompatible.
            hostData.version = @global.gameController.version;
            hostData.hash = 0;
            fightsList.Add(hostData);

            // Replaces any count of full or skipped rooms so the stats show just the placeholder.
            roomCount = 1;
        }

		IComparer sort = new SortItemsByDateTime();
		fightsList.Sort(sort);

		UpdateFightStats();

		//Clear battle rows on scroll
		UnloadBatlleScrollView();

		//Create new rows for battle list
        GameObject rowObject = null;
        UIBattleRow row = null;

		// Rows are stacked downward 50 units apart from y = 0; after three rows yPos is -150 and
		// the content height becomes 150.
		float yPos = 0f;
        for (int i = 0; i < fightsList.Count; i++)
        {
            rowObject = (GameObject)Instantiate(rowPrefab, new Vector3(0, yPos, 0), Quaternion.identity);
			rowObject.transform.SetParent(content.transform, false);
			row = rowObject.GetComponent<UIBattleRow>();

            UserHostData hostData = (UserHostData)fightsList[i];
            row.version.text = hostData.version;
            row.battleName.text = hostData.roomNameText;
            row.arena.text = hostData.arenaNameText;
            row.players.text = hostData.playerCountText;
			row.battleHash = hostData.hash;

            Color color = Color.white;
            // A transparent background marks the row as unselected; SelectBattle sets white for
            // the selected one.
            color.a = 0F;
            row.background.color = color;

            string levelText = LocalizationController.GetText("Fights.LevelType");
            if(hostData.levelLimit > 0)
            {
                // The range comes from the room's level limit through the game controller, the
                // same bounds JoinGame checks.
                levelText =  string.Format("{0} - {1}", @global.gameController.GetLowerLevelByLevel(hostData.levelLimit), @global.gameController.GetHighLevelByLevel(hostData.levelLimit));
            }
            row.level.text = levelText;
            row.gamemode.text = hostData.gameModeText;

            yPos = yPos - 50;
		}

        @global.gameController.UpdateFontForObject(content.transform);

        content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Abs(yPos));
	}

	void UnloadBatlleScrollView()
	{
        // Includes inactive rows, so hidden rows are destroyed too.
        UIBattleRow[] objs = content.GetComponentsInChildren<UIBattleRow>(true);
		for(int i=0;i<objs.Length;i++)
        {
			Destroy(objs[i].gameObject);
		}
	}

	public void UnloadScrollView()
	{
		UnloadBatlleScrollView();
	}

	public void SelectBattle(int battleHash)
	{
        UIBattleRow[] objs = content.GetComponentsInChildren<UIBattleRow>(true);
		for(int i=0;i<objs.Length;i++)
        {
			// On the first click a matching row becomes highlighted and enables the join button; a
			// click on the row already selected joins it. Every other row, and every row when -1
			// is passed, is cleared.
			if(objs[i].battleHash == battleHash && battleHash != -1)
            {
				if(selectedBattle == battleHash)
                {
					JoinGame(battleHash);
				}
                else
                {
					selectedBattle = battleHash;
					joinButton.interactable = true;
                    objs[i].background.color = Color.white;
                }
			}
            else
            {
                Color color = Color.white;
                color.a = 0F;
                objs[i].background.color = color;
			}
		}
	}

	public void OnJoinBattle()
	{
        @global.panelController.menu.PlayButtonClickSound();
        // Joins the row chosen through SelectBattle; nothing happens while no row is selected.
        if (selectedBattle != -1)
            JoinGame(selectedBattle);
	}

	void JoinGame(int battleHash)
	{
        // Order matters: the internet check runs first, so a failure keeps the current selection.
        if (@global.messageBoxController.ShowMessageBoxIfInternetIsNotReachable()) //check internet
        {
            return;
        }

        // Clears the selection and highlights before any further check, so a rejected join leaves
        // nothing selected.
        selectedBattle = -1;
        joinButton.interactable = false;
        SelectBattle(-1);

        UserHostData battle = null;

        #region Select battle room
        // Looks the entry up by hash; if the list was rebuilt and the room is gone, the join stops
        // silently.
        for (int i=0;i<fightsList.Count;i++)
        {
            UserHostData hostData = (UserHostData)fightsList[i];
            if (hostData.hash == battleHash)
            {
                battle = hostData;
                break;
            }
        }

        if (battle == null) //not found
            return;

        #endregion

        //check player can start level
        if (!@global.gameController.IsPlayerCanStartLevel())
        {
            return;
        }

        ObscuredInt level = @global.gameController.GetUserLevel();
        //check level range
        if (battle.levelLimit > 0 && !(level >= @global.gameController.GetLowerLevelByLevel(battle.levelLimit) && level <= @global.gameController.GetHighLevelByLevel(battle.levelLimit)))
        {
            string rangeText = string.Format("{0}: {1} - {2}", LocalizationController.GetText("Fights.LevelLimit.MessageBox.Text"), @global.gameController.GetLowerLevelByLevel(battle.levelLimit), @global.gameController.GetHighLevelByLevel(battle.levelLimit));
            @global.messageBoxController.ShowStandart(LocalizationController.GetText("Fights.LevelLimit.MessageBox.Header"), rangeText);
            return;
        }

        if (!battle.isFake)
        {
            // Uses the player count cached at the last list build, not a live value.
            if (battle.room.playerCount >= battle.room.maxPlayers)
            {
                @global.messageBoxController.ShowStandart(LocalizationController.GetText("MessageBox.Header"), LocalizationController.GetText("Photon.Connection.Error6"));
                return;
            }

            string gameVersion = @global.gameController.version;
            //valid version
            if (battle.version == gameVersion)
            {
                @global.gameController.JoinBattle(battle);
                return;
            }

            int fightVersion = 0;
            // When both versions parse as integers, the dialog is told whether the game is older,
            // e.g. game "12" against room "15" passes true; any non-numeric version passes false.
            if (int.TryParse(battle.version, out fightVersion))
            {
                int gameVer = 0;
                if (int.TryParse(gameVersion, out gameVer))
                {
                    @global.messageBoxController.ShowBattleInvalidVersion(gameVer < fightVersion);
                }
                else
                {
                    @global.messageBoxController.ShowBattleInvalidVersion(false);
                }
            }
            else
            {
                @global.messageBoxController.ShowBattleInvalidVersion(false);
            }
        }
        else //Fake room
        {
            @global.gameController.StartFakeFight();
        }
    }

    //Load user data from server (block users)
    IEnumerator LoadUserList()
    {
        User user = @global.gameController.GetDBUser();
        user.LoadUserList();

        yield return null;
    }

    //called when user authorized
    public void UserAuthorized()
    {
        // Shows the blocked box unconditionally, with the same close action that returns to the
        // main menu.
        @global.messageBoxController.ShowBlocked(onCloseBlockedMessageBoxEvent);
    }

    public void BackToMainMenu()
    {
        @global.panelController.OpenMainMenu();
    }

    #region Battle Setup

    /*
     * BattleList
     * CreateBattle
     */

    //active battle tab (list)
    public void OnOpenBattleList()
    {
        @global.panelController.menu.PlayTabClickSound();
        SetCurrentTab(0);
    }

    //active battle tab (create)
    public void OnOpenCreateBattle()
    {
        @global.panelController.menu.PlayTabClickSound();
        SetCurrentTab(1);
    }

    //select tab
    void SetCurrentTab(int tab)
    {
        currentTab = tab;
        // The button of the active tab is made non-interactable so it cannot be re-clicked.
        for (int i = 0; i < tabButtons.Length; i++)
            tabButtons[i].interactable = (i != tab);

        ShowTab1(currentTab == 0);
        ShowTab2(currentTab == 1);

        if (currentTab == 0)
            @global.gameController.SendScreenMetric("Tab.Multiplayer.BattleList");
        else if(currentTab == 1)
        {
            // The arena preview is refreshed every time the create tab opens, picking up a change
            // made in the arena selector.
            UpdateArenas();
            @global.gameController.SendScreenMetric("Tab.Multiplayer.CreateBattle");
        }  
    }

    //show battle list elements
    void ShowTab1(bool state)
    {
        for (int i = 0; i < tab1Elements.Length; i++)
            tab1Elements[i].gameObject.SetActive(state);
    }

    //show battle setup elements
    void ShowTab2(bool state)
    {
        for (int i = 0; i < tab2Elements.Length; i++)
            tab2Elements[i].gameObject.SetActive(state);
    }

    //fill new battle setup elements
    void InitCreateBattleTab()
    {
        for(int i=0;i<gameModeDropdown.options.Count;i++)
        {
            // Option i gets the text for game mode i, so the dropdown index equals the GAME_MODE
            // value.
            gameModeDropdown.options[i].text = LocalizationController.GetText(string.Format("GameMode.{0}", i));
        }

        gameModeDropdown.value = (int)@global.networkController.gameMode;
        gameModeDropdownText.text = LocalizationController.GetText(string.Format("GameMode.{0}", (int)@global.networkController.gameMode));

        for (int i = 0; i < maxPlayersDropdown.options.Count; i++)
        {
            // Option i stands for i + 2 players, so the stored maxPlayers maps back to index
            // maxPlayers - 2, e.g. 4 players is index 2.
            maxPlayersDropdown.options[i].text = string.Format("{0}", i + 2);
        }

        maxPlayersDropdown.value = @global.networkController.maxPlayers - 2;
        maxPlayersDropdownText.text = string.Format("{0}", @global.networkController.maxPlayers);

        for (int i = 0; i < maxBotsDropdown.options.Count; i++)
        {
            // Bot options start at zero, so the index equals the bot count.
            maxBotsDropdown.options[i].text = string.Format("{0}", i);
        }

        maxBotsDropdown.value = @global.networkController.botCount;
        maxBotsDropdownText.text = string.Format("{0}", @global.networkController.botCount);

        levelToggle.isOn = @global.networkController.roomLevelLimitEnabled;
    }

    //update arena info
    public void UpdateArenas()
    {
        Arena arena = @global.gameController.GetSelectedArena();
        arenaImage.sprite = arena.previewImage;
        arenaText.text = arena.GetLocalizedName();
    }

    //update game mode from dropdown
    public void OnGameModeChanged()
    {
        @global.networkController.gameMode = (GAME_MODE)gameModeDropdown.value;
    }

    //update max player count from dropdown
    public void OnMaxPlayersChanged()
    {
        // Reverses the +2 offset used when filling the options.
        @global.networkController.maxPlayers = maxPlayersDropdown.value + 2;
    }

    //update max bot count from dropdown
    public void OnMaxBotsChanged()
    {
        @global.networkController.botCount = maxBotsDropdown.value;
    }

    //update battle name
    public void OnBattleNameChanged()
    {
        @global.networkController.roomName = battleName.text;
    }

    //update level limit status
    public void OnLevelLimitChanged()
    {
        @global.networkController.roomLevelLimitEnabled = levelToggle.isOn;
    }

    //start battle button 
    public void OnStart()
    {
        @global.panelController.menu.PlayButtonClickSound();

        // When the game controller refuses, the button stays enabled and nothing is sent.
        if(!@global.gameController.IsPlayerCanStartLevel())
        {
            return;
        }

        // Disabled to stop a second start; OnBecomeActive re-enables it.
        startBattleButton.interactable = false;
        @global.gameController.SendScreenMetric("Multiplayer.StartBattle");
        @global.gameController.StartNewFight();
    }

    //show arena selector
    public void OnSelectArena()
    {
        @global.messageBoxController.ShowArena();
    }
    #endregion
}
