using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The fighter, on the root of each _PlayerPrefab: one prefab serves the human and the bots. LevelController
/// spawns it on every client (SetData, then Init with the bot index, -1 for the human). It waits at its
/// spawn position for the respawn time, then appears at a free spawner. Each frame its controller is
/// polled: the answers move it through the CharacterMotor (or the bot's NavMeshAgent) and start actions
/// from the Character's action map by key sequences. The weapons' BodyParts find the hits inside the hit
/// window; damage, blocks, dodges, death, kills, coins and respawns are kept here and booked for the local
/// player with GameController.UpdateUserStats.
/// </summary>
public class MonoPlayer : Photon.MonoBehaviour, IPunObservable
{
	public Vector3 aiLastSeenPosition = Vector3.zero;
	public float aiLastSeenTime = 0;

	// Stamina that each action spends and that comes back over time.
	public float maxStamina = 100f;
	public float staminaRegeneration = 25f;
	// Time after a respawn in which no damage and no coin is taken.
	public float spawnProtectionTime = 2f;
	public float dodgeSpeed = 7f;
	public float turnSpeed = 540f;
	// Seconds between poison ticks, and the damage of one tick.
	public float poisonTickTime = 1f;
	public int poisonTickDamage = 2;
	public float poisonDuration = 5f;

	/// <summary>
	/// Seconds a pressed key stays in the sequence.
	/// </summary>
	private const float KEY_SEQUENCE_TIME = 0.5f;
	/// <summary>
	/// Fractions of the action's length. Hits count from HIT_START to HIT_END, and from COMBO_START
	/// a combo attack may follow.
	/// </summary>
	private const float HIT_START = 0.35f;
	private const float HIT_END = 0.65f;
	private const float COMBO_START = 0.5f;

	/// <summary>
	/// The anti-cheat types keep the value encoded in memory; they are cast to plain values before
	/// sending.
	/// </summary>
	private ObscuredFloat respawnTime = 3f;
	private ObscuredInt skin = 0;
	/// <summary>
	/// -1 for the human, else the bot's index.
	/// </summary>
	private int botIndex = -1;
	private int lifeState = Utils.STATE_DEAD;
	private bool spawned = false;
	private float respawnAt = 0;
	private ObscuredInt health = 0;
	private float stamina = 100f;
	private bool poisoned = false;
	private float poisonEnd = 0;
	private float poisonNextTick = 0;
	/// <summary>
	/// Until this time hits are ignored; this is the spawn protection.
	/// </summary>
	private float noTriggerDamageTime = 0;
	private bool onRagdoll = false;
	private bool shieldOn = false;
	private STATS_DATA stats = new STATS_DATA();
	private Text nickText = null;
	private int lastAttackerViewId = -1;

	private Character character;
	private MonoPlayerController controller;
	private CharacterMotor motor;
	private Animator animator;
	private CharacterController characterController;
	private LevelController levelController;
	private RagdollParts ragdoll;
	private AudioSource audioSource;

	private List<BaseUserItem> items = new List<BaseUserItem>();
	private BaseUserItem currentWeapon = null;
	private BaseUserItem lastWeapon = null;
	private BaseUserItem currentShield = null;
	private BaseUserItem currentHelmet = null;

	// The running action and its timing.
	private ACTION_DATA currentAction = null;
	private float actionStart = 0;
	private float actionLength = 0;
	private bool comboEventSent = false;
	private bool potionUsed = false;
	private Vector3 dodgeDirection = Vector3.zero;
	/// <summary>
	/// Victims of the running action; for a bow, the fighter itself once the arrow has left.
	/// </summary>
	private List<MonoPlayer> hitThisAction = new List<MonoPlayer>();
	private List<KeyValuePair<int, float>> keys = new List<KeyValuePair<int, float>>();
	private float lastHorizontal = 0;

	void Awake()
	{
		character = GetComponent<Character>();
		motor = GetComponent<CharacterMotor>();
		animator = GetComponent<Animator>();
		characterController = GetComponent<CharacterController>();
		ragdoll = GetComponent<RagdollParts>();
		audioSource = GetComponent<AudioSource>();
	}

	public void SetData(float respawnTime, int skin)
	{
		this.respawnTime = respawnTime;
		this.skin = skin;
	}

	/// <summary>
	/// Chooses the controller (the bot's for botIndex >= 0; for the human the touch controller on mobile,
	/// else the keyboard one), registers the fighter with the level and gives it its items. It appears at
	/// a spawner after the respawn time.
	/// </summary>
	public void Init(int botIndex)
	{
		this.botIndex = botIndex;
		levelController = @global.gameController.GetLevelController();
		character.FillAnimationList();
		character.FillActionList();

		controller = null;
		foreach (MonoPlayerController c in GetComponents<MonoPlayerController>())
		{
			bool chosen;
			if (botIndex >= 0)
			{
				chosen = c is MonoAiController;
			}
			else if (@global.gameController.isMobile)
			{
				chosen = c is MonoTouchController;
			}
			else
			{
				// Exact type, so a class derived from MonoKeyboardController is not picked here.
				chosen = c.GetType() == typeof(MonoKeyboardController);
			}

			// Every controller but the chosen one is disabled.
			c.enabled = chosen;
			if (chosen)
			{
				controller = c;
			}
		}

		stats.team = TEAM.NONE;
		stats.photonId = GetPhotonView() != null ? GetPhotonView().viewID : 0;
		if (botIndex < 0)
		{
			User user = @global.gameController.GetDBUser();
			stats.dbId = user.GetId();
			stats.vip = user.IsVip();
		}

		controller.Init();
		stats.name = GetName();

		// Only the owner spawns items and arms the first weapon and shield; other copies follow
		// the RPCs.
		if (IsMine())
		{
			controller.InitItems();
			BaseUserItem[] spawnedItems = items.ToArray();
			controller.SwicthToFirstWeapon(spawnedItems);
			controller.SwicthToFirstShield(spawnedItems);
		}

		// Start health is taken after the items are spawned, so their boosts count.
		health = GetStartHealth();
		stamina = maxStamina;
		// The first appearance also waits the respawn time.
		respawnAt = Time.time + respawnTime;
		// Sensors stay off until Respawn, and only bots turn them on.
		SetSensorsState(false);

		levelController.RecalcActivePlayers();
		if (botIndex < 0 && IsMine())
		{
			levelController.SetCurrentPlayer(this);
			levelController.SetMainCameraEnabled(false);
			levelController.CreateCoins();
		}

		// Each new fighter lets the balance add the next bot, one at a time, up to the room's count.
		if (IsMine())
		{
			levelController.ProceedBotAutoBalance();
		}
	}

	// Identity and parts -----------------------------------------------------------------------------

	public float GetRespawnDelay()
	{
		return respawnTime;
	}

	public CHARACTER GetSkin()
	{
		return (CHARACTER)(int)skin;
	}

	public QuestBot GetQuestBot()
	{
		return botIndex >= 0 ? @global.gameController.GetQuestBotByIndex(botIndex) : null;
	}

	public Character GetCharacter()
	{
		return character;
	}

	public MonoPlayerController GetPlayerController()
	{
		return controller;
	}

	public CharacterMotor GetMotor()
	{
		return motor;
	}

	public Animator GetAnimator()
	{
		return animator;
	}

	public CharacterController GetCharacterController()
	{
		return characterController;
	}

	public Camera GetPlayerCamera()
	{
		GameObject go = GameObject.FindGameObjectWithTag("PlayerCamera");
		return go != null ? go.GetComponent<Camera>() : null;
	}

	public bool IsMine()
	{
		PhotonView view = GetPhotonView();
		// Without a PhotonView the fighter counts as its own.
		return view == null || view.isMine;
	}

	public bool IsAI()
	{
		return controller != null && controller.IsAI();
	}

	public PhotonView GetPhotonView()
	{
		return photonView;
	}

	int ViewId()
	{
		return GetPhotonView() != null ? GetPhotonView().viewID : -1;
	}

	public string GetName()
	{
		return controller != null ? controller.GetName() : string.Empty;
	}

	public STATS_DATA GetStats()
	{
		return stats;
	}

	public void SetTeam(TEAM team)
	{
		stats.team = team;
		if (GetPhotonView() != null)
		{
			GetPhotonView().RPC("CallSetTeam", PhotonTargets.Others, (int)team);
		}
	}

	/// <summary>
	/// In team deathmatch the players of one team; against bots the bots are each other's teammates.
	/// </summary>
	public bool IsTeammate(MonoPlayer other)
	{
		if (other == null || other == this)
		{
			return false;
		}

		GAME_MODE mode = @global.networkController.GetRoomGameMode();
		if (mode == GAME_MODE.TEAM_DEATHMATCH)
		{
			// Fighters without a team are never teammates.
			return stats.team != TEAM.NONE && stats.team == other.stats.team;
		}

		if (mode == GAME_MODE.AGAINST_BOTS)
		{
			return IsAI() && other.IsAI();
		}

		return false;
	}

	/// <summary>Replays this fighter's stats to a player who joined later.</summary>
	public void SendStats(PhotonPlayer target)
	{
		GetPhotonView().RPC("CallSetStats", target, stats.kills, stats.deaths, stats.money, (int)stats.team);
	}

	/// <summary>Replays this fighter's state (health, team, poison, life) to a player who joined later.</summary>
	public void SendParams(PhotonPlayer target)
	{
		GetPhotonView().RPC("CallSetParams", target, (int)health, (int)stats.team, poisoned, lifeState);
	}

	// Life -------------------------------------------------------------------------------------------

	public bool IsDead()
	{
		return lifeState == Utils.STATE_DEAD;
	}

	public bool IsSpawned()
	{
		return spawned;
	}

	public int GetLifeState()
	{
		return lifeState;
	}

	public int GetHealth()
	{
		return health;
	}

	/// <summary>The skin's health plus the health boost of the active items.</summary>
	public int GetStartHealth()
	{
		int startHealth = @global.gameController.GetStartHealthForSkin(GetSkin());
		foreach (BaseUserItem item in items)
		{
			if (IsActive(item))
			{
				startHealth += Data(item).healthBoost;
			}
		}

		return startHealth;
	}

	int GetDefense()
	{
		int defense = @global.gameController.GetStartDefenseForSkin(GetSkin());
		foreach (BaseUserItem item in items)
		{
			if (IsActive(item))
			{
				defense += Data(item).defense;
			}
		}

		return defense;
	}

	static UserItemPrefab Data(BaseUserItem item)
	{
		return @global.gameController.GetUserItemDataById(item.DBid);
	}

	bool IsActive(BaseUserItem item)
	{
		// Active means the worn helmet or any auto-activated item.
		return item == currentHelmet || Data(item).IsAutoActivated();
	}

	public bool IsPoisoned()
	{
		return poisoned;
	}

	public void UsePotion(int healthUp)
	{
		// Healing is capped at the start health: 80 + 30 of 100 gives 100.
		health = Mathf.Min(GetStartHealth(), health + healthUp);
		UserItemPrefab potion = currentWeapon != null ? Data(currentWeapon) : null;
		if (potion != null && potion.poisonHeal)
		{
			poisoned = false;
		}
	}

	public float GetNoTriggerDamageTime()
	{
		return noTriggerDamageTime;
	}

	public bool IsOnRagdoll()
	{
		return onRagdoll;
	}

	/// <summary>A coin picked up: the match's money, and a coin for the local player's account.</summary>
	public void AddMoney(bool ownCoin)
	{
		stats.money++;
		if (IsLocalHuman())
		{
			@global.gameController.UpdateUserStats(false, false, false, true, false);
		}
	}

	bool IsLocalHuman()
	{
		return botIndex < 0 && IsMine();
	}

	/// <summary>
	/// A hit from the attacker with that view id: a dodge avoids it, a raised shield facing it takes it
	/// within its range, else the health loses the damage less the defence. The owner's copy decides.
	/// </summary>
	public void TakeDamage(int damage, Vector3 hitDirection, Vector3 hitPoint, Vector3 force, bool ranged, bool critical, int weaponId, int attackerViewId)
	{
		// Only the owner's copy changes health. Other copies forward the hit, but hitPoint and
		// force are not sent; CallTakeDamage fills them with the position and zero.
		if (!IsMine())
		{
			GetPhotonView().RPC("CallTakeDamage", GetPhotonView().owner, damage, hitDirection, weaponId, attackerViewId, ranged, critical);
			return;
		}

		// Hits are ignored while dead, before the first spawn, during spawn protection and for the
		// whole of a dodge.
		if (IsDead() || !spawned || noTriggerDamageTime > Time.time || IsDodgeAnimationPlaying())
		{
			return;
		}

		MonoPlayer attacker = levelController.GetPlayerByViewId(attackerViewId);
		UserItemPrefab weapon = weaponId > 0 ? @global.gameController.GetUserItemDataById(weaponId) : null;
		lastAttackerViewId = attackerViewId;
		if (controller != null)
		{
			controller.TakeDamageAlert(hitDirection);
		}

		if (IsBlocking(hitDirection))
		{
			// A shield destroyer hits the shield for double: 25 damage takes 50 shield health.
			int shieldDamage = (weapon != null && weapon.shieldDestroyer) ? damage * 2 : damage;
			bool broken = currentShield.TakeDamage(shieldDamage);
			currentShield.PlayShieldHitEffect(audioSource, this, broken);
			if (broken)
			{
				BreakShield();
			}
			else
			{
				StartAction(FindActionDataById(ANIM.HIT_SHIELD));
			}

			// Only a melee attacker bounces off the shield. Arrows have no swing to rewind.
			if (attacker != null && !ranged)
			{
				attacker.Rewind();
			}

			if (weapon == null || !weapon.penetratingBlow)
			{
				return;
			}

			// A penetrating blow still gets half through a block, in integer division (25 becomes
			// 12), and that half is then reduced by the defence below.
			damage = damage / 2;
		}
		else if (Vector3.Dot(transform.forward, hitDirection) < 0)
		{
			StartAction(FindActionDataById(ANIM.HIT_BACKWARD));
		}
		else
		{
			StartAction(FindActionDataById(ANIM.HIT_FORWARD));
		}

		// Defence can never cancel a hit: at least 1 is always lost, and health floors at 0. For
		// example 62 damage against 10 defence takes 52; 5 against 10 takes 1.
		health = Mathf.Max(0, health - Mathf.Max(1, damage - GetDefense()));
		bool poisonHeal = false;
		foreach (BaseUserItem item in items)
		{
			if (IsActive(item) && Data(item).poisonHeal)
			{
				poisonHeal = true;
			}
		}

		if (weapon != null && weapon.poisoned && !poisonHeal)
		{
			poisoned = true;
			poisonEnd = Time.time + poisonDuration;
			poisonNextTick = Time.time + poisonTickTime;
		}

		if (attacker != null && weapon != null && weapon.vampire && !attacker.IsDead())
		{
			attacker.health = Mathf.Min(attacker.GetStartHealth(), attacker.health + Utils.VAMPIRE_HEALTH_BONUS_VALUE);
		}

		if (health <= 0)
		{
			Die(attacker, weapon);
		}
	}

	bool IsBlocking(Vector3 hitDirection)
	{
		if (!shieldOn || currentShield == null || !currentShield.IsCanUse())
		{
			return false;
		}

		// The shield range is the whole arc, split evenly to both sides. hitDirection points from
		// attacker to victim, so it is negated. For example a 120 degree shield blocks hits coming
		// within 60 degrees of its facing.
		return Vector3.Angle(transform.forward, -hitDirection) <= currentShield.GetShieldRange() / 2f;
	}

	void BreakShield()
	{
		currentShield.BreakShield();
		currentShield.gameObject.SetActive(false);
		shieldOn = false;
		if (GetPhotonView() != null)
		{
			GetPhotonView().RPC("CallSwitchToShield", PhotonTargets.Others, currentShield.DBid, 0, false);
		}
	}

	/// <summary>
	/// Death: the kill is counted for the killer (found by view id) and booked for the local player, the
	/// status line tells it, a coin drops, a quest bot is removed; the others come back after the respawn
	/// time.
	/// </summary>
	void Die(MonoPlayer killer, UserItemPrefab weapon)
	{
		lifeState = Utils.STATE_DEAD;
		shieldOn = false;
		poisoned = false;
		StartAction(FindActionDataById(Random.Range(0, 2) == 0 ? ANIM.DEATH1 : ANIM.DEATH2));
		controller.Death();
		stats.deaths++;
		bool selfKill = killer == null || killer == this;
		if (!selfKill)
		{
			killer.stats.kills++;
			if (weapon != null && weapon.killHealthRegeneration && !killer.IsDead())
			{
				killer.health = Mathf.Min(killer.GetStartHealth(), killer.health + Utils.KILLER_HEALTH_REGENERATION_VALUE);
			}

			if (killer.IsLocalHuman())
			{
				@global.gameController.UpdateUserStats(true, !IsAI(), false, false, false);
			}

			levelController.AddStatusText(string.Format("{0} > {1}", killer.GetName(), GetName()), killer.stats.GetTeamColor());
		}
		else
		{
			levelController.AddStatusText(GetName(), stats.GetTeamColor());
		}

		if (IsLocalHuman())
		{
			@global.gameController.UpdateUserStats(false, false, true, false, selfKill);
		}

		levelController.DropMoney(transform.position + Vector3.up * 0.5f, ViewId());

		if (IsAI() && @global.gameController.GetCurrentQuest() != null)
		{
			@global.gameController.RemoveQuestBot(botIndex);
			// A quest bot never comes back. respawnAt is pushed out of reach until the object is
			// destroyed 2 s later.
			respawnAt = float.MaxValue;
			Destroy(gameObject, 2f);
			return;
		}

		respawnAt = Time.time + respawnTime;
	}

	/// <summary>Back at a free spawner with full health, the shield restored and spawn protection.</summary>
	void Respawn()
	{
		Vector3 direction;
		Vector3 position = levelController.GetRandomSpawnerPosition(out direction);
		// Both zero means no free spawner. Update calls Respawn again every frame until one is
		// found.
		if (position == Vector3.zero && direction == Vector3.zero)
		{
			return;
		}

		transform.position = position;
		if (direction != Vector3.zero)
		{
			transform.forward = direction;
		}

		// The shield health boost of the active items that are neither weapons nor shields.
		int shieldHealthBoost = 0;
		foreach (BaseUserItem item in items)
		{
			if (IsActive(item) && !Utils.IsWeapon(item.DBid) && !Utils.IsShield(item.DBid))
			{
				shieldHealthBoost += Data(item).shieldHealthBoost;
			}
		}

		foreach (BaseUserItem item in items)
		{
			item.Reset(shieldHealthBoost);
		}

		if (currentShield != null)
		{
			currentShield.SetOn();
		}

		// After a potion was in hand, the fighter comes back with the last real weapon.
		if (currentWeapon != lastWeapon && lastWeapon != null)
		{
			SwitchToWeapon(lastWeapon.DBid);
		}

		// Health is taken after the items are reset, because the boosts depend on which items are
		// active.
		health = GetStartHealth();
		stamina = maxStamina;
		poisoned = false;
		currentAction = null;
		lifeState = Utils.STATE_ALIVE;
		noTriggerDamageTime = Time.time + spawnProtectionTime;
		if (motor != null)
		{
			motor.velocity = Vector3.zero;
		}

		if (IsAI())
		{
			SetSensorsState(true);
		}

		// spawned must be true before the controller places the fighter, as Update and Move treat
		// an unspawned fighter as frozen.
		spawned = true;
		controller.RespawnToPosition(position);
	}

	// Equipment --------------------------------------------------------------------------------------

	/// <summary>
	/// Puts the model of an item on its hilt (hands, head or body): helmets only where the skin allows,
	/// scaled for the skin. Auto-activated items (helmets, amulets) are on at once; weapons and shields
	/// wait to be switched to.
	/// </summary>
	public void SpawnPlayerItemById(int dbId)
	{
		UserItemsPrefabs model = @global.gameController.GetUserItemModelById(dbId);
		UserItemPrefab data = @global.gameController.GetUserItemDataById(dbId);
		// An item already spawned, or without model or data, is ignored.
		if (model == null || model.prefab == null || data == null || FindItem(dbId) != null)
		{
			return;
		}

		if (Utils.IsHelmet(dbId) && !@global.gameController.IsAllowHelmetForSkin(GetSkin()))
		{
			return;
		}

		Transform go = (Transform)Instantiate(model.prefab, transform.position, transform.rotation);
		// Without a ragdoll, or for a body segment other than hands or head, the model hangs on
		// the root.
		Transform hilt = transform;
		if (ragdoll != null)
		{
			if (data.bodySegment == BODY_SEGMENT.RIGHT_HAND)
			{
				hilt = ragdoll.rightHandWeaponHilt;
			}
			else if (data.bodySegment == BODY_SEGMENT.LEFT_HAND)
			{
				hilt = ragdoll.leftHandWeaponHilt;
			}
			else if (data.bodySegment == BODY_SEGMENT.HEAD)
			{
				hilt = ragdoll.headHilt;
			}
		}

		go.SetParent(hilt, false);
		go.localPosition = Vector3.zero;
		go.localRotation = Quaternion.identity;
		if (Utils.IsHelmet(dbId))
		{
			go.localScale = Vector3.one * character.GetHelmetScaleFactor();
		}

		BaseUserItem item = go.GetComponent<BaseUserItem>();
		item.DBid = dbId;
		item.segmentIndex = data.bodySegment;
		// A potion is used like a weapon (with the attack key), so its uses are counted as a weapon's.
		if (Utils.IsShield(dbId))
		{
			item.type = USER_ITEM_TYPE.SHIELD;
		}
		else if (Utils.IsWeapon(dbId) || Utils.IsPotion(dbId))
		{
			item.type = USER_ITEM_TYPE.WEAPON;
		}
		else
		{
			item.type = USER_ITEM_TYPE.ITEM;
		}

		// A potion without a use count gets one use.
		if (Utils.IsPotion(dbId) && item.useMaxCount == 0)
		{
			item.useMaxCount = 1;
		}

		items.Add(item);
		// The item is added first, so an auto-activated item's own shield boost is counted.
		int shieldHealthBoost = 0;
		foreach (BaseUserItem other in items)
		{
			if (IsActive(other) && !Utils.IsWeapon(other.DBid) && !Utils.IsShield(other.DBid))
			{
				shieldHealthBoost += Data(other).shieldHealthBoost;
			}
		}

		item.Init(data, shieldHealthBoost);
		BodyPart part = item.GetBodyPart();
		if (part != null)
		{
			// Shields collide on their own layer, apart from weapon body parts.
			part.Init(item.type == USER_ITEM_TYPE.SHIELD ? Utils.SHIELD_LAYER : Utils.BODY_PART_LAYER);
		}

		if (data.poisoned)
		{
			Transform effect = levelController.SpawnWeaponEffect(WEAPON_EFFECT_TYPE.POISONED);
			if (effect != null)
			{
				effect.SetParent(go, false);
				item.SetWeaponEffect(effect.GetComponent<WeaponEffect>());
			}
		}

		if (item.IsAutoActivated())
		{
			if (Utils.IsHelmet(dbId))
			{
				currentHelmet = item;
			}

			item.SetOn();
			// Other clients spawn the auto-activated item on their copy if it is missing.
			if (GetPhotonView() != null)
			{
				GetPhotonView().RPC("CallAutoActivateItem", PhotonTargets.Others, dbId);
			}
		}
		else
		{
			// Weapons and shields stay hidden until switched to.
			go.gameObject.SetActive(false);
		}
	}

	BaseUserItem FindItem(int dbId)
	{
		foreach (BaseUserItem item in items)
		{
			if (item != null && item.DBid == dbId)
			{
				return item;
			}
		}

		return null;
	}

	/// <summary>Arms the spawned weapon (or potion) with that id and puts the others away.</summary>
	public void SwitchToWeapon(int dbId)
	{
		BaseUserItem item = FindItem(dbId);
		if (item == null || item.IsShield() || item.IsAutoActivated())
		{
			return;
		}

		foreach (BaseUserItem other in items)
		{
			if (other != item && !other.IsShield() && !other.IsAutoActivated())
			{
				other.EnableEffect(false);
				other.gameObject.SetActive(false);
			}
		}

		// lastWeapon only ever holds a real weapon, never a potion. Sword, then potion, leaves it
		// on the sword, which ActionThink and Respawn switch back to.
		if (currentWeapon != null && Utils.IsWeapon(currentWeapon.DBid))
		{
			lastWeapon = currentWeapon;
		}

		currentWeapon = item;
		if (Utils.IsWeapon(dbId))
		{
			lastWeapon = item;
		}

		// A newly armed potion can be drunk again.
		potionUsed = false;
		item.SetOn();
		item.EnableEffect(true);
		@global.audioController.PlayWeaponDrawingSoundByItemId(dbId);
		// Only the owner broadcasts; receivers run this method without sending it on.
		if (GetPhotonView() != null && IsMine())
		{
			GetPhotonView().RPC("CallSwitchToWeapon", PhotonTargets.Others, dbId);
		}
	}

	/// <summary>Arms the spawned shield with that id.</summary>
	public void SwitchToShield(int dbId)
	{
		BaseUserItem item = FindItem(dbId);
		if (item == null || !item.IsShield())
		{
			return;
		}

		if (currentShield != null && currentShield != item)
		{
			currentShield.gameObject.SetActive(false);
		}

		currentShield = item;
		// A switched shield starts lowered. A shield that can no longer be used stays hidden.
		shieldOn = false;
		if (item.IsCanUse())
		{
			item.SetOn();
		}

		if (GetPhotonView() != null && IsMine())
		{
			GetPhotonView().RPC("CallSwitchToShield", PhotonTargets.Others, dbId, (int)item.GetShieldHealth(), false);
		}
	}

	public void SwitchToWeaponSlot(int slot)
	{
		Item item = @global.gameController.GetUserItemBySlot(slot);
		if (item != null && IsCanSelectItemWithId(item.GetId()))
		{
			SwitchToWeapon(item.GetId());
		}
	}

	public void SwitchToShieldSlot(int slot)
	{
		Item item = @global.gameController.GetUserItemBySlot(slot);
		if (item != null && IsCanSelectItemWithId(item.GetId()))
		{
			SwitchToShield(item.GetId());
		}
	}

	/// <summary>The item was spawned on this fighter, can still be used and is not always on.</summary>
	public bool IsCanSelectItemWithId(int id)
	{
		BaseUserItem item = FindItem(id);
		return item != null && item.IsCanUse() && !item.IsAutoActivated() && !IsDead();
	}

	public int GetCurrentWeaponId()
	{
		return currentWeapon != null ? currentWeapon.DBid : -1;
	}

	public int GetCurrentShieldId()
	{
		return currentShield != null ? currentShield.DBid : -1;
	}

	public int GetCurrentHelmetId()
	{
		return currentHelmet != null ? currentHelmet.DBid : -1;
	}

	public BaseUserItem GetCurrentShield()
	{
		return currentShield;
	}

	public int GetCurrentShieldHealth()
	{
		return currentShield != null ? (int)currentShield.GetShieldHealth() : 0;
	}

	public int GetShieldHealth()
	{
		return GetCurrentShieldHealth();
	}

	public bool IsShieldOn()
	{
		return shieldOn;
	}

	public bool IsShieldArmed()
	{
		return currentShield != null && currentShield.IsCanUse();
	}

	// Actions ----------------------------------------------------------------------------------------

	static bool Between(ANIM id, ANIM first, ANIM last)
	{
		// The id ranges below depend on those enum values being consecutive.
		return (int)id >= (int)first && (int)id <= (int)last;
	}

	ANIM CurrentId()
	{
		return currentAction != null && currentAction.animation != null ? currentAction.animation.id : ANIM.IDLE;
	}

	float ActionTime()
	{
		// The fraction of the running action done, from 0 up. A length of 0 counts as finished.
		return actionLength > 0 ? (Time.time - actionStart) / actionLength : 1;
	}

	public bool IsActionAnimationPlaying()
	{
		return currentAction != null && currentAction.takeDamage;
	}

	public bool IsActionPlayingBackward()
	{
		// AnimSpeed is negative only during a Rewind.
		return animator != null && animator.GetFloat("AnimSpeed") < 0;
	}

	public bool IsDangerActionRunning()
	{
		// Danger windows in fractions of the length: until the hit window ends, and until it
		// starts.
		return IsActionAnimationPlaying() && ActionTime() < HIT_END;
	}

	public bool IsDangerAttackStarted()
	{
		return IsActionAnimationPlaying() && ActionTime() < HIT_START;
	}

	public bool IsDodgeAnimationPlaying()
	{
		return currentAction != null && Between(CurrentId(), ANIM.DODGE_BACKWARD, ANIM.DODGE_RIGHT);
	}

	public bool IsRolling()
	{
		return IsDodgeAnimationPlaying();
	}

	public bool IsHitAnimationPlaying()
	{
		ANIM id = CurrentId();
		return currentAction != null && (id == ANIM.HIT_FORWARD || id == ANIM.HIT_BACKWARD || id == ANIM.HIT_SHIELD);
	}

	public bool IsPlayingAnimationCrossFade()
	{
		return animator != null && animator.IsInTransition(0);
	}

	public bool IsHitEventRunning()
	{
		float t = ActionTime();
		// Window in fractions of the length. For a 0.8 s action it runs from 0.28 s to 0.52 s. A
		// rewinding action never hits.
		return IsActionAnimationPlaying() && !IsActionPlayingBackward() && t >= HIT_START && t <= HIT_END;
	}

	public ACTION_DATA FindActionDataById(ANIM id)
	{
		return character.FindActionDataById(id);
	}

	public Hashtable GetActionMap()
	{
		return character.GetActionMap();
	}

	float LengthOf(ANIM id)
	{
		if (Between(id, ANIM.DODGE_BACKWARD, ANIM.DODGE_RIGHT))
		{
			return 0.5f;
		}

		if (id == ANIM.HIT_FORWARD || id == ANIM.HIT_BACKWARD || id == ANIM.HIT_SHIELD)
		{
			return 0.4f;
		}

		if (id == ANIM.DEATH1 || id == ANIM.DEATH2)
		{
			return 2f;
		}

		return 0.8f;
	}

	bool StartAction(ACTION_DATA action)
	{
		if (action == null || action.animation == null)
		{
			return false;
		}

		// An action costing more stamina than is left does not start, and nothing is changed.
		if (action.spendsStamina > stamina)
		{
			return false;
		}

		stamina -= action.spendsStamina;
		currentAction = action;
		actionStart = Time.time;
		// Seconds, scaled by the action's speed: 0.8 s at speed 2 gives 0.4 s. The multiplier is
		// clamped to at least 0.1, so a zero speed gives 8 s, not a division by zero.
		actionLength = LengthOf(action.animation.id) / Mathf.Max(0.1f, action.speedMultiplier);
		comboEventSent = false;
		hitThisAction.Clear();
		foreach (BaseUserItem item in items)
		{
			if (item.GetBodyPart() != null)
			{
				item.GetBodyPart().Clear();
			}
		}

		animator.SetFloat("AnimSpeed", action.speedMultiplier);
		animator.SetInteger("Action", (int)action.animation.id);
		animator.CrossFade(action.animation.name, 0.1f);
		if (action.takeDamage && currentWeapon != null && Utils.IsWeapon(currentWeapon.DBid))
		{
			currentWeapon.PlaySwooshSound(this);
		}

		return true;
	}

	void EndAction()
	{
		currentAction = null;
		// Resets the speed left negative by a Rewind.
		animator.SetFloat("AnimSpeed", 1);
		animator.SetInteger("Action", (int)ANIM.IDLE);
		animator.CrossFade("Base Layer.Idle", 0.2f);
	}

	/// <summary>A blocked attack plays backward to its start.</summary>
	void Rewind()
	{
		if (!IsActionAnimationPlaying())
		{
			return;
		}

		animator.SetFloat("AnimSpeed", -1);
		// The action now ends 0.3 s from now, whatever time it had left. For example, blocked 0.3
		// s in, the length becomes 0.6 and t jumps to 0.5. With AnimSpeed below 0 the hit window
		// and the combo stay closed for the rest of it.
		actionLength = Time.time - actionStart + 0.3f;
	}

	/// <summary>
	/// The attack set of the armed weapon: one-handed swords the first, axes the second, other weapons
	/// the third; two-handed weapons their own actions, and a potion its own.
	/// </summary>
	bool IsForWeapon(ACTION_DATA action)
	{
		ANIM id = action.animation.id;
		if (currentWeapon == null)
		{
			return false;
		}

		// Potions and other items only take the potion action.
		if (Utils.IsPotion(currentWeapon.DBid) || Utils.IsItem(currentWeapon.DBid))
		{
			return id == ANIM.POTION;
		}

		if (id == ANIM.POTION)
		{
			return false;
		}

		// A run attack fits any weapon.
		if (action.whenRun)
		{
			return true;
		}

		if (Utils.IsTwoHandedWeapon(currentWeapon.DBid))
		{
			return Between(id, ANIM.TWO_HANDED_ATTACK, ANIM.TWO_HANDED_ATTACK_LEFT);
		}

		if (Between(id, ANIM.TWO_HANDED_ATTACK, ANIM.TWO_HANDED_ATTACK_LEFT))
		{
			return false;
		}

		int set = 3;
		if (Utils.IsOneHandedSword(currentWeapon.DBid))
		{
			set = 1;
		}
		else if (Utils.IsAxe(currentWeapon.DBid))
		{
			set = 2;
		}

		if (id == ANIM.ATTACK || id == ANIM.ATTACK_COMBO || id == ANIM.ATTACK_LEFT || id == ANIM.ATTACK_RIGHT)
		{
			return set == 1;
		}

		if (Between(id, ANIM.ATTACK2, ANIM.ATTACK_RIGHT2))
		{
			return set == 2;
		}

		if (Between(id, ANIM.ATTACK3, ANIM.ATTACK_RIGHT3))
		{
			return set == 3;
		}

		return false;
	}

	/// <summary>
	/// The action whose keys end the pressed sequence: the longest match of the armed weapon's set, the run
	/// attack while running, the combo that follows the running attack inside its combo window.
	/// </summary>
	ACTION_DATA FindActionForKeys(bool running)
	{
		// Inside the combo window of an attack that is not rewinding, the pressed key follows with
		// the action's next attack. That attack must be a combo for the armed weapon, and never
		// the action itself.
		if (currentAction != null && currentAction.takeDamage && ActionTime() >= COMBO_START && !IsActionPlayingBackward())
		{
			ACTION_DATA next = FindActionDataById(currentAction.nextAttackId);
			if (next != null && next != currentAction && next.combo && IsForWeapon(next))
			{
				return next;
			}
		}

		// Any other running action refuses a new one until it ends.
		if (currentAction != null)
		{
			return null;
		}

		ACTION_DATA best = null;
		int bestLength = 0;
		foreach (ACTION_DATA action in GetActionMap().Values)
		{
			if (action.keyList == null || action.animation == null || action.combo || !IsForWeapon(action))
			{
				continue;
			}

			// Not running, run attacks are skipped. Running, only run attacks count, unless the
			// armed weapon has none; then the ordinary attacks are used.
			if (action.whenRun != running && !(running && !HasRunAttack()))
			{
				continue;
			}

			// The longest matching sequence wins, so LEFT+ATTACK beats a plain ATTACK. On equal
			// length the first found in the map's enumeration stays.
			int length = MatchLength(action.keyList);
			if (length > bestLength)
			{
				best = action;
				bestLength = length;
			}
		}

		return best;
	}

	bool HasRunAttack()
	{
		foreach (ACTION_DATA action in GetActionMap().Values)
		{
			if (action.whenRun && IsForWeapon(action))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>How many keys of the list (0 stands for none) the last keys pressed match, or 0.</summary>
	int MatchLength(int[] keyList)
	{
		List<int> wanted = new List<int>();
		foreach (int k in keyList)
		{
			if (k != 0)
			{
				wanted.Add(k);
			}
		}

		// The sequence must be the tail of the pressed keys. For example keys [LEFT, ATTACK] match
		// [LEFT, ATTACK, 0] with 2, [ATTACK] with 1, and [RIGHT, ATTACK] with 0.
		if (wanted.Count == 0 || wanted.Count > keys.Count)
		{
			return 0;
		}

		for (int i = 0; i < wanted.Count; i++)
		{
			if (keys[keys.Count - wanted.Count + i].Key != wanted[i])
			{
				return 0;
			}
		}

		return wanted.Count;
	}

	void PressKey(int key)
	{
		keys.Add(new KeyValuePair<int, float>(key, Time.time));
		// Keys older than KEY_SEQUENCE_TIME are dropped on each press. A LEFT at 1.0 s and an
		// ATTACK at 1.6 s no longer form a sequence.
		for (int i = keys.Count - 1; i >= 0; i--)
		{
			if (keys[i].Value < Time.time - KEY_SEQUENCE_TIME)
			{
				keys.RemoveAt(i);
			}
		}
	}

	// The frame ---------------------------------------------------------------------------------------

	void Update()
	{
		if (controller == null || !IsMine())
		{
			return;
		}

		if (!spawned || IsDead())
		{
			// In team deathmatch the human waits for the choice of a team.
			bool waitsForTeam = !IsAI() && stats.team == TEAM.NONE && @global.networkController.GetRoomGameMode() == GAME_MODE.TEAM_DEATHMATCH;
			if (respawnAt < Time.time && !waitsForTeam)
			{
				Respawn();
			}

			if (IsDead() || !spawned)
			{
				// A waiting fighter still thinks, and Move with zero keeps its animation at rest.
				controller.Think();
				Move(Vector3.zero, false);
				return;
			}
		}

		// Stamina climbs 25 per second by default: 0 to 100 in 4 s.
		stamina = Mathf.Min(maxStamina, stamina + staminaRegeneration * Time.deltaTime);
		if (poisoned)
		{
			// With the defaults (tick 1 s, 2 damage, 5 s) a poisoning takes roughly five ticks,
			// about 10 health.
			if (Time.time > poisonEnd)
			{
				poisoned = false;
			}
			else if (Time.time >= poisonNextTick)
			{
				poisonNextTick = Time.time + poisonTickTime;
				health = Mathf.Max(0, health - poisonTickDamage);
				if (health <= 0)
				{
					// Poison death is credited to the last attacker, with no weapon, so the
					// kill-regeneration bonus does not apply.
					Die(levelController.GetPlayerByViewId(lastAttackerViewId), null);
					return;
				}
			}
		}

		controller.Think();
		if (IsDead())
		{
			return;
		}

		float vertical = controller.GetVerticalAxis();
		float horizontal = controller.GetHorizontalAxis();
		bool running = controller.IsRunButtonPressed() && vertical > 0;
		// A side key counts only when the stick leaves zero or flips side, so holding it does not
		// fill the list.
		if (horizontal != 0 && (lastHorizontal == 0 || Mathf.Sign(horizontal) != Mathf.Sign(lastHorizontal)))
		{
			PressKey(horizontal < 0 ? Utils.KEY_LEFT : Utils.KEY_RIGHT);
		}

		lastHorizontal = horizontal;

		// No dodge starts during an attack or another dodge.
		if (controller.IsDodgeButtonPressed() && !IsDodgeAnimationPlaying() && (currentAction == null || !currentAction.takeDamage))
		{
			ANIM dodge = ANIM.DODGE_BACKWARD;
			Vector3 local = Vector3.back;
			if (vertical > 0)
			{
				dodge = ANIM.DODGE_FORWARD;
				local = Vector3.forward;
			}
			else if (horizontal < 0)
			{
				dodge = ANIM.DODGE_LEFT;
				local = Vector3.left;
			}
			else if (horizontal > 0)
			{
				dodge = ANIM.DODGE_RIGHT;
				local = Vector3.right;
			}

			if (StartAction(FindActionDataById(dodge)))
			{
				// The direction is fixed at the start of the dodge. Turn also skips rotation while
				// dodging, so the dodge goes straight.
				dodgeDirection = transform.rotation * local;
			}
		}

		if (controller.IsAttackButtonPressed())
		{
			PressKey(Utils.KEY_ATTACK);
			ACTION_DATA action = FindActionForKeys(running);
			if (action != null)
			{
				StartAction(action);
				// The sequence is cleared once an action is found, even if StartAction refused it.
				keys.Clear();
			}
		}

		// The shield is raised only while the block button is held, the shield is usable and
		// nothing but a hit reaction is playing.
		shieldOn = IsShieldArmed() && controller.IsBlockButtonPressedDown() && (currentAction == null || IsHitAnimationPlaying());
		ActionThink();

		// A dodge moves along its fixed direction; an attack or a hit reaction roots the fighter.
		Vector3 move = IsDodgeAnimationPlaying() ? dodgeDirection * dodgeSpeed
			: (currentAction != null && currentAction.takeDamage) || IsHitAnimationPlaying() ? Vector3.zero : controller.GetMoveDirectory();
		Move(move, running);
		Turn(move);
	}

	/// <summary>The hit window, the combo window, the potion and the end of the running action.</summary>
	void ActionThink()
	{
		if (currentAction == null)
		{
			return;
		}

		float t = ActionTime();
		// The combo event is sent once per action, only when a next attack exists.
		if (currentAction.takeDamage && !comboEventSent && t >= COMBO_START && FindActionDataById(currentAction.nextAttackId) != null)
		{
			comboEventSent = true;
			controller.PlayingComboEvent();
		}

		// The potion takes effect once, at half the action.
		if (CurrentId() == ANIM.POTION && !potionUsed && t >= 0.5f && currentWeapon != null)
		{
			potionUsed = true;
			currentWeapon.Use(this);
			if (!currentWeapon.IsCanUse() && lastWeapon != null)
			{
				SwitchToWeapon(lastWeapon.DBid);
			}
		}

		if (IsHitEventRunning())
		{
			if (currentWeapon != null && currentWeapon.IsArchery())
			{
				Shoot();
			}
			else
			{
				FindHits();
			}
		}

		if (t >= 1)
		{
			EndAction();
		}
	}

	/// <summary>Victims the armed weapon's BodyPart touched in the hit window, each hit once an action.</summary>
	void FindHits()
	{
		if (currentWeapon == null || currentWeapon.GetBodyPart() == null || !Utils.IsWeapon(currentWeapon.DBid))
		{
			return;
		}

		BodyPart part = currentWeapon.GetBodyPart();
		Collider target = part.GetTargetMainColliderHit();
		if (target == null)
		{
			target = part.GetTargetColliderHit();
		}

		// Contacts are cleared each frame after reading, so only fresh touches count. The main
		// collider is preferred.
		part.Clear();
		if (target == null)
		{
			return;
		}

		MonoPlayer victim = target.transform.root.GetComponent<MonoPlayer>();
		if (victim == null || victim == this || victim.IsDead() || hitThisAction.Contains(victim))
		{
			return;
		}

		// Teammates are passed over unless the room allows friendly fire.
		if (IsTeammate(victim) && !@global.networkController.friendlyFire)
		{
			return;
		}

		// Each victim is hit at most once per action.
		hitThisAction.Add(victim);

		// The boosts of the active items that are neither weapons nor shields.
		int damageBoost = 0;
		int criticalHitChanceBoost = 0;
		int criticalHitDamageBoost = 0;
		int poisonDamageBoost = 0;
		foreach (BaseUserItem item in items)
		{
			if (IsActive(item) && !Utils.IsWeapon(item.DBid) && !Utils.IsShield(item.DBid))
			{
				UserItemPrefab data = Data(item);
				damageBoost += data.damageBoost;
				criticalHitChanceBoost += data.criticalHitChanceBoost;
				criticalHitDamageBoost += data.criticalHitDamageBoost;
				poisonDamageBoost += data.poisonDamageBoost;
			}
		}

		int damage = currentWeapon.GetDamage() + damageBoost;
		bool critical = Random.Range(0, 100) < currentWeapon.GetCriticalChance() + criticalHitChanceBoost;
		if (critical)
		{
			// Integer percent: base damage plus boost times (200 + boost)/100. For example 20
			// damage with a 50 critical boost gives 20 * 250 / 100 = 50.
			damage = damage * (200 + criticalHitDamageBoost) / 100;
			currentWeapon.EnableCriticalHitTrail();
		}

		// The order matters. The critical multiplier covers only weapon damage plus damage boost,
		// and the poison boost is added after it, undoubled.
		if (currentWeapon.IsPoisoned())
		{
			damage += poisonDamageBoost;
		}

		if (currentAction.hardHit)
		{
			// A quarter more of the total so far, in integer division. For example 50 becomes 50 +
			// 12 = 62.
			damage += damage / 4;
		}

		Vector3 direction = victim.transform.position - transform.position;
		direction.y = 0;
		// The lethal guess compares health with the damage before defence.
		currentWeapon.PlayHitSound(this, victim.GetHealth() <= damage);
		victim.TakeDamage(damage, direction.normalized, target.transform.position, direction.normalized, false, critical, currentWeapon.DBid, ViewId());
	}

	/// <summary>A bow looses one arrow a shot: a copy of the arrow its model holds, flying straight ahead.</summary>
	void Shoot()
	{
		ArcheryArrow arrow = currentWeapon.GetComponentInChildren<ArcheryArrow>(true);
		// The attacker itself in hitThisAction marks the arrow as loosed, so one arrow leaves per
		// action.
		if (arrow == null || hitThisAction.Contains(this))
		{
			return;
		}

		hitThisAction.Add(this);
		Vector3 from = transform.position + Vector3.up * 1.4f + transform.forward * 0.6f;
		ArcheryArrow shot = (ArcheryArrow)Instantiate(arrow, from, transform.rotation);
		shot.gameObject.SetActive(true);
		shot.transform.forward = transform.forward;
		shot.owner = this;
		int damageBoost = 0;
		foreach (BaseUserItem item in items)
		{
			if (IsActive(item) && !Utils.IsWeapon(item.DBid) && !Utils.IsShield(item.DBid))
			{
				damageBoost += Data(item).damageBoost;
			}
		}

		shot.StartFly(currentWeapon.GetDamage() + damageBoost, currentWeapon.DBid);
	}

	void Move(Vector3 direction, bool running)
	{
		if (characterController == null)
		{
			return;
		}

		direction.y = 0;
		bool free = IsDead() || !spawned;
		// A dodge moves the CharacterController directly while the motor's input is held at zero,
		// so the two do not add up.
		if (!free && (controller.IsUseCharacterMotor() || IsDodgeAnimationPlaying()) && motor != null)
		{
			motor.inputRun = running;
			motor.inputMoveDirection = IsDodgeAnimationPlaying() ? Vector3.zero : direction;
			if (IsDodgeAnimationPlaying())
			{
				characterController.Move(direction * Time.deltaTime);
			}
		}
		else
		{
			if (motor != null)
			{
				motor.inputMoveDirection = Vector3.zero;
			}

			if (!free)
			{
				characterController.Move(direction * Time.deltaTime);
			}
		}

		float speed = new Vector3(characterController.velocity.x, 0, characterController.velocity.z).magnitude;
		if (motor != null && motor.inputMoveDirection != Vector3.zero)
		{
			// The animator speed comes from the input. For example input 1, max forward speed 4
			// and run multiplier 1.5 give 6.
			speed = motor.inputMoveDirection.magnitude * motor.GetMaxForwardSpeed() * (running ? motor.runMultiplier : 1);
		}

		animator.SetFloat("Speed", free ? 0 : speed);
		animator.SetFloat("Z", free ? 0 : Vector3.Dot(direction, transform.forward) * speed);
	}

	/// <summary>Faces the locked target, else the way it moves; the controller's turn input turns it too.</summary>
	void Turn(Vector3 move)
	{
		MonoPlayer target = controller.GetLookTarget();
		Vector3 look = target != null && !target.IsDead() ? target.transform.position - transform.position : move;
		look.y = 0;
		// A near-zero look vector (under 0.01 units) keeps the current facing.
		if (look.sqrMagnitude > 0.0001f && !IsDodgeAnimationPlaying())
		{
			Quaternion wanted = Quaternion.LookRotation(look);
			// Turning is capped at turnSpeed: at 540 degrees per second a half turn takes a third
			// of a second.
			transform.rotation = Quaternion.RotateTowards(transform.rotation, wanted, turnSpeed * Time.deltaTime);
		}

		float turn = controller.GetTurnValue();
		if (turn != 0)
		{
			transform.Rotate(Vector3.up, turn);
		}
	}

	void LateUpdate()
	{
		if (nickText == null)
		{
			return;
		}

		// The local human never sees its own name.
		bool visible = spawned && !IsDead() && !(botIndex < 0 && IsMine());
		if (nickText.gameObject.activeSelf != visible)
		{
			nickText.gameObject.SetActive(visible);
		}
	}

	void OnDestroy()
	{
		foreach (BaseUserItem item in items)
		{
			if (item != null)
			{
				item.Clear();
			}
		}

		if (levelController != null)
		{
			levelController.RemoveMeFromData(this);
		}
	}

	// Sight --------------------------------------------------------------------------------------------

	public bool IsInSight(MonoPlayer other)
	{
		// Zero means not seen, which FVisible returns for every failure.
		return FVisible(other) != Vector3.zero;
	}

	/// <summary>A point of the other fighter that this one sees (in its view cone, no wall between), or zero.</summary>
	public Vector3 FVisible(MonoPlayer other)
	{
		if (other == null || !other.spawned)
		{
			return Vector3.zero;
		}

		Vector3 eye = transform.position + Vector3.up * 1.5f;
		Vector3 target = other.transform.position + Vector3.up * 1.5f;
		RaycastHit hit;
		// Anything on a layer outside SIGHT_IGNORE_LAYERS between the two eyes, 1.5 up, blocks
		// sight.
		if (!Utils.FInViewCone(eye, transform.forward, target, 90f) || Physics.Linecast(eye, target, out hit, ~Utils.SIGHT_IGNORE_LAYERS))
		{
			return Vector3.zero;
		}

		return target;
	}

	public void ClearDataFrom(MonoPlayer other)
	{
		if (controller != null)
		{
			controller.ClearDataFrom(other);
		}
	}

	public void SetSensorsState(bool state)
	{
		foreach (MonoAiSensor sensor in GetComponentsInChildren<MonoAiSensor>(true))
		{
			sensor.gameObject.SetActive(state);
		}
	}

	public void SetNickText(Text text)
	{
		nickText = text;
	}

	public Text GetNickText()
	{
		return nickText;
	}

	public string GetUserIconName()
	{
		return botIndex < 0 ? @global.gameController.GetDBUser().GetUserIcon() : string.Empty;
	}

	public Texture2D GetUserIconTexture()
	{
		return null;
	}

	// Network --------------------------------------------------------------------------------------------

	[RPC]
	void CallSwitchToWeapon(int weaponId)
	{
		SwitchToWeapon(weaponId);
	}

	[RPC]
	void CallSwitchToShield(int shieldId, int shieldHealth, bool on)
	{
		SwitchToShield(shieldId);
		if (currentShield != null)
		{
			currentShield.SetShieldHealth(shieldHealth);
			shieldOn = on;
		}
	}

	[RPC]
	void CallAutoActivateItem(int itemId)
	{
		if (FindItem(itemId) == null)
		{
			SpawnPlayerItemById(itemId);
		}
	}

	[RPC]
	void CallDestroy()
	{
		Destroy(gameObject);
	}

	[RPC]
	void CallSetTeam(int team)
	{
		stats.team = (TEAM)team;
	}

	[RPC]
	void CallSetStats(int kills, int deaths, int money, int team)
	{
		stats.kills = kills;
		stats.deaths = deaths;
		stats.money = money;
		stats.team = (TEAM)team;
	}

	[RPC]
	void CallSetParams(int health, int team, bool poisoned, int lifeState)
	{
		this.health = health;
		stats.team = (TEAM)team;
		this.poisoned = poisoned;
		this.lifeState = lifeState;
		// A player joining late sees this fighter as spawned.
		spawned = true;
	}

	[RPC]
	void CallTakeDamage(int damage, Vector3 hitDirection, int weaponId, int attackerViewId, bool ranged, bool critical)
	{
		TakeDamage(damage, hitDirection, transform.position, Vector3.zero, ranged, critical, weaponId, attackerViewId);
	}

	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		// Write and read order must match: position, rotation, health, action.
		if (stream.isWriting)
		{
			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);
			stream.SendNext((int)health);
			stream.SendNext(animator.GetInteger("Action"));
		}
		else
		{
			transform.position = (Vector3)stream.ReceiveNext();
			transform.rotation = (Quaternion)stream.ReceiveNext();
			health = (int)stream.ReceiveNext();
			animator.SetInteger("Action", (int)stream.ReceiveNext());
		}
	}
}
