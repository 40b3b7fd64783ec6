using UnityEngine;

/// <summary>
/// Values are implicit, so inserting or reordering members shifts every later number.
/// </summary>
public enum ANIM
{
	IDLE,
	ATTACK,
	HIT_FORWARD,
	HIT_BACKWARD,
	ATTACK_COMBO,
	ATTACK_LEFT,
	ATTACK_RIGHT,
	/// <summary>
	/// This placeholder keeps the numbers of the members after it.
	/// </summary>
	UNUSED,
	HIT_SHIELD,
	ATTACK2,
	ATTACK_COMBO2,
	ATTACK_LEFT2,
	ATTACK_RIGHT2,
	ATTACK3,
	ATTACK_COMBO3,
	ATTACK_LEFT3,
	ATTACK_RIGHT3,
	TWO_HANDED_ATTACK,
	TWO_HANDED_ATTACK_COMBO,
	TWO_HANDED_ATTACK_RIGHT,
	TWO_HANDED_ATTACK_LEFT,
	RUN_ATTACK,
	POTION,
	DODGE_BACKWARD,
	DODGE_FORWARD,
	DODGE_LEFT,
	DODGE_RIGHT,
	DEATH1,
	DEATH2,
	/// <summary>
	/// Older names of the dodges (the roll was renamed); aliases, so no number moves.
	/// </summary>
	ROLL = DODGE_BACKWARD,
	ROLL_FORWARD = DODGE_FORWARD,
	ROLL_LEFT = DODGE_LEFT,
	ROLL_RIGHT = DODGE_RIGHT,
};

public enum BLOOD_TYPE{
	BLOOD,
	SUCUM,
	NONE
};

public enum WEAPON_EFFECT_TYPE{
	POISONED
};

public enum ITEM_CATEGORY{
	WEAPON,
	HELMET,
	ITEM,
	CHARACTER,
	VIP,//SERVER ID
	PURCHASE_NICK,
	PURCHASE_CELL,
	PURCHASE_ACTIVE_CELL,
	ABILITY,
	PURCHASE_FIGHT_UP, // id = USER ITEM ID
	HEAD_FACE,
	USER_ICON, // id = photo number USER_ICON
	ANIMATION, // id = local id ITEM.txt
	SHIELD
};

public enum ICON_CATEGORY{
	FLAGS,
	SMILES,
	FRUITS,
	VIP,
	SCARY,
	MONEY,
	CHRISTMAS,
	WEAPONS,
	/// <summary>
	/// This is a count sentinel, not an icon category.
	/// </summary>
	MAX_USER_ICONS
};

public enum USER_ITEM_TYPE{
	/// <summary>
	/// Numbering starts at 1, so 0 is not a named type.
	/// </summary>
	WEAPON = 1,
	SHIELD = 2,
	ITEM = 3
};

public enum ITEM_ID{
	/// <summary>
	/// These ids are sparse and explicit; each member must keep its exact number.
	/// </summary>
	FALSHION = 1,
	POISONED_SWORD = 6,
	BLACK_SHIELD = 150,
	LIGHT_HELMET = 206,
	ARCHERY = 1000

};

public enum CHARACTER_SENSOR{
	NONE,
	LEFT,//1
	RIGHT,//2
	BACKWARD,//3
	FORWARD	//4
};

public enum TEAM{
	NONE,
	RED,
	BLUE
};

public enum DIFFICULT{
	EASY,
	MEDIUM,
	HARD
};

public enum QUEST_TYPE{
	FREE,
	TRANING,
	KILL_NUMBER_OF_BOTS,
	COLLECT_COINS,
	TEAM_PLAY_KILLS,
	DUEL,
	BOSS,
	WITHOUT_SHIELD,
	CHAMPION,
	MIDNIGHT_WARRIOR,
	TEST,
	BREAKING_BAD,
	TEAMPLAY_CHAMPION
};

/// <summary>
/// ScrollSnap casts between this and int skin numbers, so reordering changes which skin is which.
/// </summary>
public enum CHARACTER{
	WARRIOR,
	FEMALE_WARRIOR,
	GOBLIN,
	FEMALE_ELVEN,
	SKELETON,
	GLADIATOR,
	ANCIENT_WARRIOR,
	UNDEAD,
	RATKIN,
	GUARD,
	KNIGHT,
	/// <summary>
	/// This is a count sentinel equal to 11, one past KNIGHT.
	/// </summary>
	MAX_CHARACTERS
};

public enum GAME_MODE{
	DEATHMATCH,
	TEAM_DEATHMATCH,
	AGAINST_BOTS,
	/// <summary>
	/// This is a count sentinel equal to 3.
	/// </summary>
	MAX_GAME_MODE
};

public enum TRANING_TASK{
	MOVING,
	ROLL,
	RUN,
	ATTACK1,
	ATTACK2,
	ENEMY,
	SUCCESS,
	TARGETING,
	INVENTORY
};

public enum QUEST_IMAGE_TYPE
{ 
	TRANING,
	WARRIOR,
	COLLECTION,
	TEAMPLAY,
	MASTER_OF_AXE,
	MASTER_OF_SWORD,
	MASTER_OF_SWORD2,
	BOSS,
	DUEL,
	ONE_AGAINST_ALL,
	JAPAN_WARRIOR,
	CHAMPION,
	HIGHLANDER,
	SPARTAN,
	MIDNIGHT_WARRIOR,
	SNAKE_BITE,
	TEST,
	UNFAIR_FIGHT,
	WICKED_TRIP,
	BREAKING_BAD,
	FEEL_THE_POWER,
	ATTACK_OF_THE_GOBLINS,
	HAT,
	EVIL,
	HELLRAISER,
	DEMON,
	KINGS_GUARD,
	ANGEL_WITH_SWORD,
	DEMON_OF_SALVATION,
	BROTHERHOOD
};

public enum SOUND_PRIORITY_TYPE{
	NONE,
	LOW,
	MEDIUM,
	HIGH
};

public enum BODY_SEGMENT {
	/// <summary>
	/// Numbering starts at 1, so 0 matches no segment.
	/// </summary>
	LEFT_HAND = 1,
	RIGHT_HAND,
	HEAD,
	BODY
};

public enum GENDER {
	male,
	female,
	unknown
};

public enum EMAIL_VALIDATION_STATE {
	VALID,
	EMPTY,
	INVALID
};

public enum PhotonLogLevel{
	ErrorsOnly,
	Informational,
	Full
}

public enum ConnectionState{
	Disconnected,
	Connecting,
	Connected,
	Disconnecting,
	InitializingApplication
}

public enum ConnectionErrorState{
	None,
	FailedToConnectToPhoton,
	PhotonCreateRoomFailed,
	PhotonJoinRoomFailed,
	PhotonRandomJoinFailed,
	PhotonMaxCccuReached,
	LimitMaxPlayers,
	/// <summary>
	/// This sentinel follows the last real error state.
	/// </summary>
	ErrorMaxState
};

/// <summary>
/// The enum is byte-backed, and the value 1 has no member.
/// </summary>
public enum LobbyType : byte{
	Default = 0,
	SqlLobby = 2
}

internal enum MovementTransferOnJump{
	None, 
	InitTransfer,
	PermaTransfer,
	PermaLocked
}

internal enum JoinType{
	CreateGame,
	JoinGame,
	JoinRandomGame,
	JoinOrCreateOnDemand
}

public enum CustomAuthenticationType : byte{
	Custom = 0,
	Steam = 1,
	Facebook = 2,
	/// <summary>
	/// The value 255 means no authentication.
	/// </summary>
	None = byte.MaxValue
}

public enum MatchmakingMode : byte{
	FillRoom = 0,
	SerialMatching,
	RandomMatching
}

public enum CloudRegionCode{
	eu = 0,
	us = 1,
	asia = 2,
	jp = 3,
	/// <summary>
	/// These are declared out of numeric order: au is 5 and none is 4.
	/// </summary>
	au = 5,
	none = 4
};

/// <summary>
/// Each region has one bit, so regions combine; eu|us is 3.
/// </summary>
[System.Flags]
public enum CloudRegionFlag
{
	eu = 0x1,
	us = 0x2,
	asia = 0x4,
	jp = 0x8,
	au = 0x10
}

public enum DBError{
	/// <summary>
	/// Codes are explicit and sparse; Unknown is negative and ServerTimeOut sits far from the rest.
	/// </summary>
	Unknown = -1,
	None = 0,
	SettingsChanged = 4,
	SettingsChangedFailed = 5,
	SaveRoundResultSuccess = 8,
	SaveRoundResultFailed = 9,
	ItemNotFound = 13,
	OutOfMoney = 14,
	ItemBuyOk = 15,
	InventoryChangedSuccess = 23,
	InventoryChangedFailed = 24,
	ServerTimeOut = 9999
};

public enum MyConnectionState{
	None = 0,
	ConnectToPhoton = 1,
	ConnectedToPhoton = 2,
	ConnectingToRoom = 3,
	Joined = 4,
	Error = 5
};


public enum DBConnectionState{
	None = 0,
	LoadUser = 1,
	LoadItems = 2,
	LoadUserItems = 3,
	SaveGame = 4,
	ConnectionOk = 5
};

public enum LoadLevelState{
	None = 0,
	LoadArenaLevel = 1,
	SpawnPlayer = 2,
	CreateRoom = 3,
	JoinToRoom = 4,
	Fight = 5,
	ShowBanner = 6
};

public enum ServerConnection{
	MasterServer,
	GameServer,
	NameServer
};

public enum GoogleAnalyticsHitType {
	PAGEVIEW ,
	APPVIEW ,
	EVENT,
	TRANSACTION ,
	ITEM,
	SOCIAL ,
	EXCEPTION,
	TIMING
};

namespace GoogleMobileAds.Api {
	/// <summary>
	/// The screen position on which the banner will be placed.
	/// </summary>
	public enum AdPosition {
		Top,
		Bottom,
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight,
	};

	public enum Gender {
		Unknown,
		Male,
		Female
	};

	/// <summary>
	/// An interface exposing properties and methods that actual objects that implements in-app
	/// purchase callback need to implement. Note that methods of this interface can be called from
	/// various threads created by the Unity plugin of the Google Mobile Ads SDK, and hence
	/// implementation need to be prepared to handle this situation accordingly.
	/// </summary>
	public interface IInAppPurchaseHandler
	{
		/// <summary>
		/// This method is invoked on the implementing object during a Google Mobile Ads triggered
		/// in-app purchase flow when a result is processed. The implementing object should process
		/// the result by calling methods in IInAppPurchaseResult.
		/// </summary>
		/// <param name="result">The in-app purchase result object that the implementing object can
		/// use to dictacte further action in the purchase flow.</param>
		void OnInAppPurchaseFinished(IInAppPurchaseResult result);

		/// <summary>
		/// This method is invoked on the implementing object when the Google Mobile Ads Android
		/// plugin receives a purchase intent from an ad. Currently this method is only used for
		/// Android purchases.
		/// </summary>
		/// <param name="sku">The sku that a purchase is requested for.</param>
		/// <returns>True if a purchase request for the sku is valid; false otherwise.</returns>
		bool IsValidPurchase(string sku);

		/// <summary>
		/// An Android specific property. When a non-empty non-whitespace-only value is returned,
		/// the Google Mobile Ads Unity plugin will use this value as the key to verify a
		/// purchase's signature when an ad web view calls back to the game into the Android
		/// plugin. When null, empty or a whitespace-only value is returned, the plugin will
		/// throw an exception.
		/// </summary>
		string AndroidPublicKey { get; }
	}
}
