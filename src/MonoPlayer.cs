using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The fighter, on the root of each _PlayerPrefab: one prefab serves the human and the bots. LevelController
/// spawns it on every client (SetData, then Init with the bot index, -1 for the human); it registers with
/// the LevelController, polls its controller each frame and keeps health, equipment, team and stats.
/// </summary>
public class MonoPlayer : Photon.MonoBehaviour
{
	public Vector3 aiLastSeenPosition = Vector3.zero;
	public float aiLastSeenTime = 0;

	private ObscuredFloat respawnTime = 3f;
	private ObscuredInt skin = 0;
	private int botIndex = -1;
	private int lifeState = Utils.STATE_ALIVE;
	private bool spawned = false;
	private ObscuredInt health = 100;
	private bool poisoned = false;
	private float noTriggerDamageTime = 0;
	private bool onRagdoll = false;
	private bool shieldOn = false;
	private STATS_DATA stats = new STATS_DATA();
	private Text nickText = null;

	private Character character;
	private MonoPlayerController controller;
	private CharacterMotor motor;
	private Animator animator;
	private CharacterController characterController;
	private LevelController levelController;

	private List<BaseUserItem> items = new List<BaseUserItem>();
	private BaseUserItem currentWeapon = null;
	private BaseUserItem currentShield = null;
	private BaseUserItem currentHelmet = null;

	public void SetData(float respawnTime, int skin)
	{
		this.respawnTime = respawnTime;
		this.skin = skin;
	}

	/// <summary>
	/// Chooses the controller (the bot's for botIndex >= 0, else the human's), finds the parts of the
	/// fighter and registers it with the level.
	/// </summary>
	public void Init(int botIndex)
	{
		this.botIndex = botIndex;
		character = GetComponent<Character>();
		motor = GetComponent<CharacterMotor>();
		animator = GetComponent<Animator>();
		characterController = GetComponent<CharacterController>();
		levelController = @global.gameController.GetLevelController();

		MonoAiController ai = GetComponent<MonoAiController>();
		MonoKeyboardController human = GetComponent<MonoKeyboardController>();
		if (ai != null) ai.enabled = botIndex >= 0;
		if (human != null) human.enabled = botIndex < 0;
		controller = botIndex >= 0 ? (MonoPlayerController)ai : human;

		health = GetStartHealth();
		stats.name = GetName();
		if (controller != null)
			controller.Init();
		if (levelController != null)
		{
			levelController.RecalcActivePlayers();
			if (botIndex < 0 && IsMine())
				levelController.SetCurrentPlayer(this);
		}
	}

	public float GetRespawnDelay() { return respawnTime; }
	public CHARACTER GetSkin() { return (CHARACTER)(int)skin; }
	public QuestBot GetQuestBot() { return botIndex >= 0 ? @global.gameController.GetQuestBotByIndex(botIndex) : null; }
	public Character GetCharacter() { return character; }
	public MonoPlayerController GetPlayerController() { return controller; }
	public CharacterMotor GetMotor() { return motor; }
	public Animator GetAnimator() { return animator; }
	public CharacterController GetCharacterController() { return characterController; }

	public Camera GetPlayerCamera()
	{
		GameObject go = GameObject.FindGameObjectWithTag("PlayerCamera");
		return go != null ? go.GetComponent<Camera>() : null;
	}

	public bool IsMine()
	{
		PhotonView view = GetPhotonView();
		return view == null || view.isMine;
	}

	public bool IsAI() { return controller != null && controller.IsAI(); }
	public PhotonView GetPhotonView() { return photonView; }

	public string GetName()
	{
		if (controller != null)
			return controller.GetName();
		return string.Empty;
	}

	public STATS_DATA GetStats() { return stats; }
	public void SetTeam(TEAM team) { stats.team = team; }

	public bool IsTeammate(MonoPlayer other)
	{
		if (other == null || other == this)
			return false;
		if (@global.networkController.gameMode == GAME_MODE.TEAM_DEATHMATCH)
			return stats.team != TEAM.NONE && stats.team == other.stats.team;
		if (@global.networkController.gameMode == GAME_MODE.AGAINST_BOTS)
			return IsAI() == other.IsAI();
		return false;
	}

	public void SendStats(PhotonPlayer target) { }
	public void SendParams(PhotonPlayer target) { }

	public bool IsDead() { return lifeState == Utils.STATE_DEAD; }
	public bool IsSpawned() { return spawned; }
	public int GetLifeState() { return lifeState; }
	public int GetHealth() { return health; }

	public int GetStartHealth()
	{
		int start = @global.gameController.GetStartHealthForSkin(GetSkin());
		UserItemPrefab helmet = currentHelmet != null ? @global.gameController.GetUserItemDataById(currentHelmet.DBid) : null;
		if (helmet != null)
			start += helmet.healthBoost;
		return start;
	}

	public bool IsPoisoned() { return poisoned; }

	public void UsePotion(int healthUp)
	{
		health = Mathf.Min(GetStartHealth(), health + healthUp);
	}

	public float GetNoTriggerDamageTime() { return noTriggerDamageTime; }
	public bool IsOnRagdoll() { return onRagdoll; }

	public void AddMoney(bool ownCoin)
	{
		stats.money++;
	}

	public void TakeDamage(int damage, Vector3 hitDirection, Vector3 hitPoint, Vector3 force, bool ranged, bool critical, int weaponId, int attackerViewId)
	{
		if (IsDead())
			return;
		health = Mathf.Max(0, health - damage);
		if (controller != null)
			controller.TakeDamageAlert(hitDirection);
		if (health == 0)
			lifeState = Utils.STATE_DEAD;
	}

	public void SpawnPlayerItemById(int dbId) { }
	public void SwitchToWeapon(int dbId) { }
	public void SwitchToShield(int dbId) { }
	public void SwitchToWeaponSlot(int slot) { }
	public void SwitchToShieldSlot(int slot) { }
	public bool IsCanSelectItemWithId(int id) { return false; }

	public int GetCurrentWeaponId() { return currentWeapon != null ? (int)currentWeapon.DBid : -1; }
	public int GetCurrentShieldId() { return currentShield != null ? (int)currentShield.DBid : -1; }
	public int GetCurrentHelmetId() { return currentHelmet != null ? (int)currentHelmet.DBid : -1; }
	public BaseUserItem GetCurrentShield() { return currentShield; }
	public int GetCurrentShieldHealth() { return currentShield != null ? (int)currentShield.GetShieldHealth() : 0; }
	public int GetShieldHealth() { return GetCurrentShieldHealth(); }
	public bool IsShieldOn() { return shieldOn; }
	public bool IsShieldArmed() { return currentShield != null; }

	public bool IsActionAnimationPlaying() { return false; }
	public bool IsActionPlayingBackward() { return false; }
	public bool IsDangerActionRunning() { return false; }
	public bool IsDangerAttackStarted() { return false; }
	public bool IsDodgeAnimationPlaying() { return false; }
	public bool IsRolling() { return IsDodgeAnimationPlaying(); }
	public bool IsHitAnimationPlaying() { return false; }
	public bool IsPlayingAnimationCrossFade() { return animator != null && animator.IsInTransition(0); }
	public bool IsHitEventRunning() { return false; }
	public ACTION_DATA FindActionDataById(ANIM id) { return character.FindActionDataById(id); }
	public Hashtable GetActionMap() { return character.GetActionMap(); }

	public bool IsInSight(MonoPlayer other) { return FVisible(other) != Vector3.zero; }

	public Vector3 FVisible(MonoPlayer other)
	{
		if (other == null)
			return Vector3.zero;
		Vector3 eye = transform.position + Vector3.up * 1.5f;
		Vector3 target = other.transform.position + Vector3.up * 1.5f;
		RaycastHit hit;
		if (!Utils.FInViewCone(eye, transform.forward, target, 90f) || Physics.Linecast(eye, target, out hit, ~Utils.SIGHT_IGNORE_LAYERS))
			return Vector3.zero;
		return target;
	}

	public void ClearDataFrom(MonoPlayer other)
	{
		if (controller != null)
			controller.ClearDataFrom(other);
	}

	public void SetSensorsState(bool state)
	{
		foreach (MonoAiSensor sensor in GetComponentsInChildren<MonoAiSensor>(true))
			sensor.gameObject.SetActive(state);
	}

	public void SetNickText(Text text) { nickText = text; }
	public Text GetNickText() { return nickText; }
	public string GetUserIconName() { return @global.gameController.GetDBUser().GetUserIcon(); }
	public Texture2D GetUserIconTexture() { return null; }
}
