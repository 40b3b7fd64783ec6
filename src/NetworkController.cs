using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

#if !UNITY_EDITOR && (UNITY_AMAZON || UNITY_ANDROID || UNITY_IPHONE || UNITY_WSA || WINDOWSSTORE || NETFX_CORE || UNITY_WEBGL)
using CodeStage.AntiCheat.Detectors;
#endif

public class NetworkController : Photon.MonoBehaviour
{
    public string photonVersion = "v8.0";
    [System.NonSerialized]
    public ConnectionErrorState connectionErrorNumber = ConnectionErrorState.None;
    [System.NonSerialized]
    public string connectionErrorString = string.Empty;
    public int maxPlayers = 8;
    public int botCount = 0;
    public GAME_MODE gameMode = GAME_MODE.DEATHMATCH;
    public string roomName = string.Empty;
    public string roomPassword = string.Empty;
    public bool friendlyFire = false;
    public ObscuredBool isTraning = false;
    public bool roomFightUpEnabled = false;
    public bool roomLevelLimitEnabled = false;

    private GameController gameController = null;
    [System.NonSerialized]
    public MyConnectionState connectionState = MyConnectionState.None;
    private float photonReconnectTimeout = 0.0f;
    private RoomInfo joinRoom = null;

    void Awake()
    {
        @global.networkController = this;
    }

    void Start()
    {
        gameController = GameObject.FindObjectOfType(typeof(GameController)) as GameController;
        if (gameController == null)
        {
            Debug.LogError("error: func: NetworkController:Start(); GameController is not found!");
            return;
        }
    }

    void Update()
    {
        if (photonReconnectTimeout != 0 && photonReconnectTimeout < Time.time)
        {
            photonReconnectTimeout = 0;
            ConnectToPhoton();
        }
    }

    public void ConnectToPhoton()
    {
        string lang = LocalizationController.GetLanguage();

        string language = string.Format("{0}android", lang);

        if (IsAutoRegionEnabled())
        {
            PhotonNetwork.ConnectUsingSettings(photonVersion + language, ServerSettings.HostingOption.BestRegion, CloudRegionCode.eu);
        }
        else
        {
            PhotonNetwork.ConnectUsingSettings(photonVersion + language, ServerSettings.HostingOption.PhotonCloud, GetRegionId());
        }
    }

    public bool IsAutoRegionEnabled()
    {
        if (gameController.GetDBUser().GetSettingsValue(SETTINGS.REGION_AUTO) == "1")
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Gets the region identifier.
    /// 
    /// EU,
    /// US,
    /// ASIA,
    /// JP,
    /// AU
    ///  
    /// </summary>
    /// <returns>The region identifier.</returns>
    public CloudRegionCode GetRegionId()
    {
        string reg = gameController.GetDBUser().GetSettingsValue(SETTINGS.REGION_ID);
        int regid = string.IsNullOrEmpty(reg) ? 0 : System.Convert.ToInt32(reg);

        if (regid == 2)
        {
            return CloudRegionCode.us;
        }
        else if (regid == 3)
        {
            return CloudRegionCode.asia;
        }
        else if (regid == 4)
        {
            return CloudRegionCode.jp;
        }
        else if (regid == 5)
        {
            return CloudRegionCode.au;
        }

        return CloudRegionCode.eu;
    }

    /// <summary>
    /// Gets the network errore descriptions.
    /// </summary>
    /// <returns>The network connection error text.</returns>
    public string GetNetworkConnectionErrorText()
    {
        string errorText = string.Empty;

        if (connectionErrorNumber < ConnectionErrorState.ErrorMaxState)
        {
            string locId = string.Format("Photon.Connection.Error{0}", (int)@global.networkController.connectionErrorNumber);
            errorText = LocalizationController.GetText(locId);
            if (errorText != Utils.UNKNOWN_LOCALIZATION_TEXT)
            {
                errorText = LocalizationController.GetText(locId).ToLower();
            }
        }
        else
        {
            errorText = string.Format("{0} (#{1})", LocalizationController.GetText("Connection.Error"), (int)@global.networkController.connectionErrorNumber);
        }

        return errorText;
    }

    public void SetPlayerProperties(PhotonPlayer player)
    {
        User dbUser = gameController.GetDBUser();

        ExitGames.Client.Photon.Hashtable props = new ExitGames.Client.Photon.Hashtable();
        props.Add("name", dbUser.GetName());
        props.Add("skin", (string)dbUser.GetSkin());

        player.SetCustomProperties(props);
        player.name = dbUser.GetName();
    }

    public int GetRoomBotCount()
    {
        if (PhotonNetwork.room == null)
        {
            return 0;
        }
        return (int)PhotonNetwork.room.customProperties["botCount"];
    }

    public int GetLevelLimit()
    {
        if (PhotonNetwork.room == null)
        {
            return 0;
        }

        if (PhotonNetwork.room.customProperties["levelLimit"] == null)
        {
            return 0;
        }

        return (int)PhotonNetwork.room.customProperties["levelLimit"];
    }

    public GAME_MODE GetRoomGameMode()
    {
        if (PhotonNetwork.room == null)
        {
            return GAME_MODE.DEATHMATCH;
        }

        if (PhotonNetwork.room.customProperties["gameMode"] == null)
        {
            return GAME_MODE.DEATHMATCH;
        }

        return (GAME_MODE)(int)PhotonNetwork.room.customProperties["gameMode"];
    }

    public void CreateRoom()
    {
        CreateRoom(maxPlayers, botCount, gameMode, roomName);
    }

    public void CreateRoom(int roomMaxPlayers, int roomBotCount, GAME_MODE gameMode, string nameOfRoom)
    {
        User dbUser = gameController.GetDBUser();

        if (dbUser.IsBlocked() && !PhotonNetwork.offlineMode)
        {
            return;
        }
        
        nameOfRoom = nameOfRoom.Trim();

        if (nameOfRoom == string.Empty)
        {
            nameOfRoom = dbUser.GetName();
        }

        connectionErrorNumber = ConnectionErrorState.None;
        SetPlayerProperties(PhotonNetwork.player);

        string[] sqlLobbyProperties = new string[]
        {
            "arena",
            "gameMode",
            "roomName",
            "version",
            "password",
            "fightUpTime",
            "hidden",
            "levelLimit"
        };

        ExitGames.Client.Photon.Hashtable props = new ExitGames.Client.Photon.Hashtable();
        props.Add("arena", gameController.GetSelectedArena().name);
        props.Add("botCount", roomBotCount);
        props.Add("gameMode", (int)gameMode);
        props.Add("roomName", nameOfRoom);
        props.Add("version", gameController.version);
        props.Add("authorId", gameController.GetDBUser().GetSocialId());
        props.Add("password", roomPassword);
        if (isTraning)
        {
            props.Add("hidden", 1); // 1 = hidden
        }

        if (roomFightUpEnabled)
        {
            System.DateTime dateTimeNowLocal = System.DateTime.Now;
            props.Add("fightUpTime", dateTimeNowLocal.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
        
        if (roomLevelLimitEnabled)
        {
            props.Add("levelLimit", (int)gameController.GetUserLevel());
        }

        string uniqueName = string.Empty;
        PhotonNetwork.CreateRoom(uniqueName, true, true, roomMaxPlayers, props, sqlLobbyProperties);
    }

    public bool IsPlayerMakeJoin()
    {
        if (joinRoom == null)
        {
            return false;
        }

        return true;
    }

    public void JoinRoom(RoomInfo room)
    {
        User dbUser = gameController.GetDBUser();

        if (dbUser.IsBlocked() && !PhotonNetwork.offlineMode)
        {
            return;
        }

        isTraning = false;
        Disconnect();
        connectionErrorNumber = ConnectionErrorState.None;
        SetPlayerProperties(PhotonNetwork.player);
        joinRoom = room;
        gameController.LoadLevel((string)room.customProperties["arena"]);
    }

    public void JoinToSelectedRoom()
    {
        if (PhotonNetwork.room != null)
        {
            return;
        }

        if (joinRoom == null 
            || joinRoom.playerCount >= joinRoom.maxPlayers)
        {
            connectionState = MyConnectionState.Error;
            connectionErrorNumber = ConnectionErrorState.LimitMaxPlayers;
            connectionErrorString = GetNetworkConnectionErrorText();
            gameController.LoadMenuLevel();
            return;
        }
        
        PhotonNetwork.JoinRoom(joinRoom.name);
    }

    void JoinToRoomFailed()
    {
        if (joinRoom != null)
        {
            joinRoom = null;
        }

        if (gameController.GetLevelController() != null)
        {
            connectionErrorString = GetNetworkConnectionErrorText();
            gameController.LoadMenuLevel();
        }
    }

    public bool IsMyRoom()
    {
        if (PhotonNetwork.room == null)
        {
            return false;
        }

        if (PhotonNetwork.isMasterClient)
        {
            return true;
        }
        
        return false;
    }

    public int GetPlayerCount()
    {
        if (PhotonNetwork.room == null)
        {
            return 0;
        }

        return PhotonNetwork.room.playerCount;
    }

    public int GetMaxPlayerCount()
    {
        if (PhotonNetwork.room == null)
        {
            return 0;
        }

        return PhotonNetwork.room.maxPlayers;
    }

    public MyConnectionState GetMyConnectionState()
    {
        return connectionState;
    }

    public void Disconnect()
    {
        connectionState = MyConnectionState.None;
        if (PhotonNetwork.connectionStateDetailed == PeerState.Joined)
        {
            PhotonNetwork.LeaveRoom();
        }
    }

    #region Photon calls

    void OnMasterClientSwitched(PhotonPlayer player)
    {
        if (IsMyRoom())
        {
            LevelController lvl = gameController.GetLevelController();
            if (lvl != null)
            {
                lvl.BotAutoRefresh();
            }
        }
    }

    void OnLeftRoom()
    {
        joinRoom = null;
    }

    void OnDisconnectedFromPhoton()
    {
        JoinToRoomFailed();
    }

    void OnPhotonInstantiate(PhotonMessageInfo info)
    {     
    }

    void OnPhotonPlayerConnected(PhotonPlayer player)
    {     
        if (!player.isMasterClient)
        {
            gameController.PlayerConnected(player);
        }
    }

    void OnCreatedRoom()
    {
        PhotonNetwork.room.visible = true;
        connectionErrorNumber = ConnectionErrorState.None;
    }

    void OnJoinedRoom()
    {
        connectionState = MyConnectionState.Joined;
        joinRoom = PhotonNetwork.room;
    }

    void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        gameController.AddLevelStatusText(string.Format("{0} {1}", player.name, LocalizationController.GetText("Disconnected")), Color.cyan);
    }

    void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        connectionState = MyConnectionState.Error;
        connectionErrorNumber = (ConnectionErrorState)cause;
        photonReconnectTimeout = Time.time + 3.0f;
    }

    void OnConnectedToPhoton()
    {
        connectionState = MyConnectionState.None;
        connectionErrorNumber = ConnectionErrorState.None;
    }

    void OnPhotonCreateRoomFailed()
    {
        connectionState = MyConnectionState.Error;
        connectionErrorNumber = ConnectionErrorState.PhotonCreateRoomFailed;

        if (gameController.GetLevelController() != null)
        {
            connectionErrorString = GetNetworkConnectionErrorText();
            gameController.LoadMenuLevel();
        }
    }

    void OnPhotonJoinRoomFailed()
    {
        connectionState = MyConnectionState.Error;
        connectionErrorNumber = ConnectionErrorState.PhotonJoinRoomFailed;
        JoinToRoomFailed();
    }

    void OnConnectionFail(DisconnectCause cause)
    {
        connectionState = MyConnectionState.Error;
        connectionErrorNumber = (ConnectionErrorState)cause;
        JoinToRoomFailed();
    }

    void OnPhotonRandomJoinFailed()
    {
        connectionState = MyConnectionState.Error;
        connectionErrorNumber = ConnectionErrorState.PhotonRandomJoinFailed;
        JoinToRoomFailed();
    }

    void OnPhotonMaxCccuReached()
    {
        connectionState = MyConnectionState.Error;
        connectionErrorNumber = ConnectionErrorState.PhotonMaxCccuReached;
    }

    void OnReceivedRoomListUpdate()
    {
        @global.gameController.UpdateFightsList();
    }

    #endregion

    #region Connection

    public void GoOffline()
    {
        PhotonNetwork.Disconnect();
        PhotonNetwork.offlineMode = true;
    }

    public void GoOnline()
    {
        PhotonNetwork.offlineMode = false;
        PeerState ps = PhotonNetwork.connectionStateDetailed;
        if (ps != PeerState.JoinedLobby)
        {
            ConnectToPhoton();
        }
    }

    #endregion
}
