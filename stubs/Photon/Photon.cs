// Stand-in for Photon PUN and its game server: a plain one-client server in the same process. It connects,
// joins the lobby, lists the rooms its server holds (the host's typed command adds rooms and changes their
// player counts as other players would), creates, joins and leaves rooms, keeps room and player
// properties, hands out view ids and dispatches RPCs locally by name and argument types to [RPC] methods
// when the target includes this client. Callbacks go by name to every active script, as PUN sends them.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace ExitGames.Client.Photon
{
	/// <summary>Photon's Hashtable: a missing key reads as null.</summary>
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get { object v; return TryGetValue(key, out v) ? v : null; }
			set { base[key] = value; }
		}
	}
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}
}

[AttributeUsage(AttributeTargets.Method)]
public class RPC : Attribute { }

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

public enum PeerState
{
	Uninitialized, PeerCreated, Queued, Authenticated, JoinedLobby, DisconnectingFromMasterserver, ConnectingToGameserver,
	ConnectedToGameserver, Joining, Joined, Leaving, DisconnectingFromGameserver, ConnectingToMasterserver, QueuedComingFromGameserver,
	Disconnecting, Disconnected, ConnectedToMaster, ConnectingToNameServer, ConnectedToNameServer, DisconnectingFromNameServer,
	Authenticating, Connecting, Connected
}

public enum DisconnectCause
{
	ExceptionOnConnect = 1023, SecurityExceptionOnConnect = 1022, TimeoutDisconnect = 1040, InternalReceiveException = 1039,
	DisconnectByServer = 1041, DisconnectByServerLogic = 1043, DisconnectByServerUserLimit = 1042, Exception = 1026,
	InvalidRegion = 32756, MaxCcuReached = 32757, InvalidAuthentication = 32767, AuthenticationTicketExpired = 32753
}

public class ServerSettings
{
	public enum HostingOption { NotSet, PhotonCloud, SelfHosted, OfflineMode, BestRegion }
}

public class NetworkingPeer
{
	public CloudRegionCode CloudRegion { get; internal set; }
}

public struct PhotonMessageInfo
{
	public PhotonPlayer sender;
	public double timestamp;
	public PhotonView photonView;
}

public class PhotonStream
{
	readonly List<object> data = new List<object>();
	int read;
	public PhotonStream(bool write) { isWriting = write; }
	public bool isWriting { get; private set; }
	public void SendNext(object o) { data.Add(o); }
	public object ReceiveNext() { return read < data.Count ? data[read++] : null; }
}

public class PhotonPlayer
{
	static int nextId = 1;
	public readonly int ID;
	public readonly bool isLocal;
	public Hashtable customProperties { get; private set; }
	public string name { get; set; }
	public PhotonPlayer(bool isLocal, string name) { ID = nextId++; this.isLocal = isLocal; this.name = name; customProperties = new Hashtable(); }
	public bool isMasterClient { get { return PhotonNetwork.room != null && PhotonNetwork.room.masterClient == this; } }
	public void SetCustomProperties(Hashtable props) { foreach (var p in props) customProperties[p.Key] = p.Value; }
	public override string ToString() { return string.Format("#{0:00} '{1}'", ID, name); }
}

public class RoomInfo
{
	protected Hashtable properties = new Hashtable();
	public RoomInfo(string roomName, Hashtable props) { name = roomName; if (props != null) foreach (var p in props) properties[p.Key] = p.Value; open = true; visible = true; }
	public string name { get; private set; }
	public Hashtable customProperties { get { return properties; } }
	public int playerCount { get; internal set; }
	public int maxPlayers { get; internal set; }
	public bool open { get; set; }
	public bool visible { get; set; }
	public override bool Equals(object o) { RoomInfo r = o as RoomInfo; return r != null && r.name == name; }
	public override int GetHashCode() { return name == null ? 0 : name.GetHashCode(); }
	public override string ToString() { return string.Format("Room: '{0}' {1}/{2}", name, playerCount, maxPlayers); }
}

public class Room : RoomInfo
{
	internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	internal PhotonPlayer masterClient;
	internal string[] lobbyProperties;
	public Room(string roomName, Hashtable props) : base(roomName, props) { }
	/// <summary>The players of other clients (as the server counts them) and the ones in this client.</summary>
	public new int playerCount { get { return base.playerCount + players.Count; } set { base.playerCount = value; } }
	public new int maxPlayers { get { return base.maxPlayers; } set { base.maxPlayers = value; } }
	public void SetCustomProperties(Hashtable props) { foreach (var p in props) properties[p.Key] = p.Value; }
}

/// <summary>The stand-in game server: the rooms other players hold.</summary>
public static class PhotonServer
{
	internal static readonly List<Room> rooms = new List<Room>();
	/// <summary>Adds a room as if another player had made it.</summary>
	public static Room AddRoom(string name, int maxPlayers, int players, Hashtable props)
	{
		Room r = new Room(name, props) { maxPlayers = maxPlayers, playerCount = players };
		if (players > 0) r.masterClient = new PhotonPlayer(false, "host");
		rooms.Add(r);
		return r;
	}
	/// <summary>Other players join or leave a room that is there; a room that all have left is gone. False when there is none.</summary>
	public static bool SetPlayers(string name, int players)
	{
		Room r = rooms.Find(x => x.name == name);
		if (r == null) return false;
		r.playerCount = players;
		if (r.players.Count == 0 && players == 0) rooms.Remove(r);
		return true;
	}
}

public class PhotonView : UnityEngine.MonoBehaviour
{
	[SerializeField] int viewIdField;
	public int viewID { get { return viewIdField; } set { viewIdField = value; } }
	/// <summary>As in PUN, a view id's thousands are its owner's player id; 0 is a scene view, owned by the master client.</summary>
	public int ownerId { get { return viewIdField / 1000; } }
	public bool isSceneView { get { return ownerId == 0; } }
	public PhotonPlayer owner
	{
		get
		{
			if (ownerId == PhotonNetwork.player.ID) return PhotonNetwork.player;
			if (isSceneView && PhotonNetwork.room != null && PhotonNetwork.room.masterClient != null) return PhotonNetwork.room.masterClient;
			return isSceneView ? PhotonNetwork.player : null;
		}
	}
	public bool isMine { get { return PhotonNetwork.offlineMode || owner == PhotonNetwork.player; } }

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		parameters = parameters ?? new object[0];
		bool local = target == PhotonTargets.All || target == PhotonTargets.AllBuffered || target == PhotonTargets.AllViaServer || target == PhotonTargets.AllBufferedViaServer
			|| (target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient);
		if (local) Dispatch(methodName, parameters, PhotonNetwork.player);
	}
	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
	{
		if (targetPlayer != null && targetPlayer.isLocal) Dispatch(methodName, parameters ?? new object[0], PhotonNetwork.player);
	}

	/// <summary>Calls the [RPC] method of that name whose parameters take these arguments (a trailing PhotonMessageInfo is filled in).</summary>
	internal void Dispatch(string methodName, object[] args, PhotonPlayer sender)
	{
		foreach (UnityEngine.MonoBehaviour b in GetComponents<UnityEngine.MonoBehaviour>())
			for (Type t = b.GetType(); t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != methodName || m.GetCustomAttribute<RPC>() == null) continue;
					object[] call = Match(m.GetParameters(), args, sender);
					if (call == null) continue;
					try { m.Invoke(b, call); }
					catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
					return;
				}
		Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" that takes " + args.Length + " argument(s)");
	}

	object[] Match(ParameterInfo[] ps, object[] args, PhotonPlayer sender)
	{
		bool info = ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo);
		if (ps.Length != args.Length && !info) return null;
		for (int i = 0; i < args.Length; i++)
		{
			Type p = ps[i].ParameterType;
			if (args[i] == null ? p.IsValueType : !p.IsInstanceOfType(args[i])) return null;
		}
		if (!info) return args;
		object[] call = new object[ps.Length];
		Array.Copy(args, call, args.Length);
		call[args.Length] = new PhotonMessageInfo { sender = sender, timestamp = PhotonNetwork.time, photonView = this };
		return call;
	}
}

public static class PhotonNetwork
{
	static bool offline;
	static PeerState state = PeerState.PeerCreated;
	static int lastViewId;
	static readonly Queue<Action> pending = new Queue<Action>();
	static GameObject handler;

	public static PhotonPlayer player { get; private set; } = new PhotonPlayer(true, "");
	public static Room room { get; private set; }
	public static NetworkingPeer networkingPeer { get; } = new NetworkingPeer();
	public static bool isMessageQueueRunning { get; set; } = true;
	public static bool autoJoinLobby { get; set; } = true;
	public static double time { get { return Time.time; } }

	public static bool offlineMode
	{
		get { return offline; }
		set
		{
			if (value == offline) return;
			if (value && connected) { Debug.LogError("Can't start OFFLINE mode while connected!"); return; }
			offline = value;
			room = null;
			state = value ? PeerState.ConnectedToMaster : PeerState.PeerCreated;
			if (value) Send("OnConnectedToMaster");
		}
	}
	static bool connected { get { return !offline && state != PeerState.PeerCreated && state != PeerState.Disconnected && state != PeerState.Uninitialized; } }
	public static PeerState connectionStateDetailed { get { return state; } }
	public static ConnectionState connectionState
	{
		get
		{
			if (offline) return ConnectionState.Connected;
			switch (state)
			{
				case PeerState.PeerCreated: case PeerState.Disconnected: case PeerState.Uninitialized: return ConnectionState.Disconnected;
				case PeerState.Connecting: case PeerState.ConnectingToGameserver: case PeerState.ConnectingToMasterserver: return ConnectionState.Connecting;
				case PeerState.Disconnecting: return ConnectionState.Disconnecting;
				default: return ConnectionState.Connected;
			}
		}
	}
	public static bool isMasterClient { get { return offline || (room != null && room.masterClient == player); } }
	public static int countOfPlayers { get { int n = room != null ? room.players.Count : 0; foreach (Room r in PhotonServer.rooms) n += r.playerCount; return n; } }

	/// <summary>Connects to the stand-in server; the steps complete over the next frames.</summary>
	public static bool ConnectUsingSettings(string version, ServerSettings.HostingOption hosting, CloudRegionCode region)
	{
		if (offline) return false;
		networkingPeer.CloudRegion = region;
		state = PeerState.Connecting;
		Later(() =>
		{
			state = PeerState.ConnectedToMaster;
			Send("OnConnectedToPhoton");
			Send("OnConnectedToMaster");
			if (autoJoinLobby) Later(() => { if (state != PeerState.ConnectedToMaster) return; state = PeerState.JoinedLobby; Send("OnJoinedLobby"); Send("OnReceivedRoomListUpdate"); });
		});
		return true;
	}

	public static void Disconnect()
	{
		if (offline) { offlineMode = false; return; }
		if (state == PeerState.PeerCreated || state == PeerState.Disconnected) return;
		bool inRoom = room != null;
		room = null;
		state = PeerState.Disconnected;
		if (inRoom) Send("OnLeftRoom");
		Send("OnDisconnectedFromPhoton");
	}

	public static RoomInfo[] GetRoomList()
	{
		List<RoomInfo> list = new List<RoomInfo>();
		if (state == PeerState.JoinedLobby)
			foreach (Room r in PhotonServer.rooms) if (r.visible && r.open) list.Add(LobbyView(r));
		return list.ToArray();
	}

	static RoomInfo LobbyView(Room r)
	{
		Hashtable props = new Hashtable();
		foreach (var p in r.customProperties)
			if (r.lobbyProperties == null || Array.IndexOf(r.lobbyProperties, p.Key as string) >= 0) props[p.Key] = p.Value;
		return new RoomInfo(r.name, props) { playerCount = r.playerCount, maxPlayers = r.maxPlayers };
	}

	public static bool CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers, Hashtable customRoomProperties, string[] propsToListInLobby)
	{
		if (!offline && state != PeerState.JoinedLobby && state != PeerState.ConnectedToMaster) { Debug.LogError("CreateRoom failed: not connected"); return false; }
		if (string.IsNullOrEmpty(roomName)) roomName = Guid.NewGuid().ToString();
		if (!offline && PhotonServer.rooms.Exists(r => r.name == roomName)) { Later(() => Send("OnPhotonCreateRoomFailed")); return true; }
		Room room = new Room(roomName, customRoomProperties) { maxPlayers = maxPlayers, visible = isVisible, open = isOpen, lobbyProperties = propsToListInLobby };
		Enter(room, true);
		return true;
	}

	public static bool JoinRoom(string roomName)
	{
		if (offline) { Debug.LogError("JoinRoom failed: offline mode has no rooms to join"); Later(() => Send("OnPhotonJoinRoomFailed")); return false; }
		Room found = PhotonServer.rooms.Find(r => r.name == roomName);
		if (found == null || !found.open || (found.maxPlayers > 0 && found.playerCount >= found.maxPlayers)) { Later(() => Send("OnPhotonJoinRoomFailed")); return true; }
		Enter(found, false);
		return true;
	}

	static void Enter(Room r, bool created)
	{
		Action enter = () =>
		{
			room = r;
			r.players.Add(player);
			if (created || r.masterClient == null) r.masterClient = player;
			if (!offline && !PhotonServer.rooms.Contains(r)) PhotonServer.rooms.Add(r);
			state = PeerState.Joined;
			if (created) Send("OnCreatedRoom");
			Send("OnJoinedRoom");
		};
		state = PeerState.Joining;
		if (offline) enter(); else Later(enter);
	}

	public static bool LeaveRoom()
	{
		if (room == null) return false;
		Room r = room;
		r.players.Remove(player);
		if (r.players.Count == 0 && r.playerCount == 0) PhotonServer.rooms.Remove(r);
		room = null;
		state = offline ? PeerState.ConnectedToMaster : PeerState.Joining;
		if (!offline) Later(() => { state = PeerState.JoinedLobby; Send("OnJoinedLobby"); });
		Send("OnLeftRoom");
		return true;
	}

	public static int AllocateViewID() { return ++lastViewId + player.ID * 1000; }
	public static int AllocateSceneViewID() { return ++lastViewId; }
	public static void Destroy(GameObject go) { if (go != null) UnityEngine.Object.Destroy(go); }

	static void Later(Action a)
	{
		pending.Enqueue(a);
		if (handler == null)
		{
			handler = new GameObject("PhotonMono");
			UnityEngine.Object.DontDestroyOnLoad(handler);
			handler.AddComponent<PhotonHandler>();
		}
	}

	internal static void Pump()
	{
		int n = pending.Count;
		for (int i = 0; i < n && pending.Count > 0; i++) pending.Dequeue()();
	}

	internal static void Send(string callback, params object[] args)
	{
		foreach (UnityEngine.MonoBehaviour b in Engine.AllBehaviours())
			if (b != null && b.gameObject.activeInHierarchy) Engine.Send(b, callback, args);
	}
}

/// <summary>Runs the server's replies one step a frame, as PUN's own handler object does.</summary>
public class PhotonHandler : UnityEngine.MonoBehaviour
{
	void Update() { PhotonNetwork.Pump(); }
}
