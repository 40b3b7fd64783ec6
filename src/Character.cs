/*
 * Builds two per-character lookup tables keyed by integers. animationMap maps each ANIM value to
 * an ANIM_DATA holding the animator state path. actionMap maps fixed slot numbers to ACTION_DATA
 * entries describing trigger keys, reach, stamina cost and combo links. FillAnimationList must run
 * before FillActionList, because every action gets its animation through FindAnimationById and
 * would get null otherwise. Both Find methods cast the ANIM to int and return null for absent keys
 * instead of throwing. The remaining getters derive gender, helmet scale and blood type from the
 * type field.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Character.
/// </summary>
public class Character : MonoBehaviour
{
	/// <summary>
	/// Skin identifier returned by GetSkin; the gender, helmet and blood getters branch on it.
	/// </summary>
	public CHARACTER type;
	/// <summary>
	/// Hashtable values are untyped, so FindActionDataById casts each entry back to ACTION_DATA.
	/// </summary>
	protected Hashtable actionMap = new Hashtable(); // store actions per character

	// animations map
	protected Hashtable animationMap = new Hashtable();// store key/values, key = id of ANIM in enum and value = ANIM_DATA class

	/// <summary>
	/// Fills the animation list.
	/// </summary>
	public void FillAnimationList()
	{
		// Clearing first lets repeated calls rebuild the map from scratch; indexer assignment also
		// overwrites an existing key instead of throwing the way Add would on a duplicate.
		animationMap.Clear();
		// A fresh ANIM_DATA is created for every entry; reusing one instance would leave every key
		// pointing at the last values written.
		ANIM_DATA animData;

		// IDLE
		animData = new ANIM_DATA();
		animData.id = ANIM.IDLE;
		// Names are full animator state paths with the layer prefix; only id and name are filled
		// in here.
		animData.name = "Base Layer.Idle";
		// The key is the integer value of the enum, matching the cast FindAnimationById performs.
		animationMap[(int)animData.id] = animData;

		// HIT FORWARD
		animData = new ANIM_DATA();
		animData.id = ANIM.HIT_FORWARD;
		animData.name = "Base Layer.HitForward";
		animationMap[(int)animData.id] = animData;

		// HIT BACKWARD
		animData = new ANIM_DATA();
		animData.id = ANIM.HIT_BACKWARD;
		animData.name = "Base Layer.HitBackward";
		animationMap[(int)animData.id] = animData;

		// ATTACK
		animData = new ANIM_DATA();
		animData.id = ANIM.ATTACK;
		animData.name = "Base Layer.Attack";
		animationMap[(int)animData.id] = animData;

		// ATTACK 1 COMBO
		animData = new ANIM_DATA();
		animData.id = ANIM.ATTACK_COMBO;
		animData.name = "Base Layer.AttackCombo";
		animationMap[(int)animData.id] = animData;

		// ATTACK LEFT
		animData = new ANIM_DATA();
		animData.id = ANIM.ATTACK_LEFT;
		animData.name = "Base Layer.AttackLeft";
		animationMap[(int)animData.id] = animData;

		// ATTACK RIGHT
		animData = new ANIM_DATA();
		animData.id = ANIM.ATTACK_RIGHT;
		animData.name = "Base Layer.AttackRight";
		animationMap[(int)animData.id] = animData;

		//DODGE
		animData = new ANIM_DATA();
		animData.id = ANIM.UNUSED;
		animData.name = "Base Layer.Dodge";
		animationMap[(int)animData.id] = animData;

		// HIT WHEN SHIELD WAS USED
		animData = new ANIM_DATA();
		animData.id = ANIM.HIT_SHIELD;
		animData.name = "Base Layer.HitShield";
		animationMap[(int)animData.id] = animData;

		// ATTACK 2
		animData = new ANIM_DATA();
		animData.id = ANIM.ATTACK2;
		animData.name = "Base Layer.Attack2";
		animationMap[(int)animData.id] = animData;

		// ATTACK 2 COMBO
		animData = new ANIM_DATA();
		animData.id = ANIM.ATTACK_COMBO2;
		animData.name = "Base Layer.AttackCombo2";
		animationMap[(int)animData.id] = animData;

		// ATTACK LEFT 2
		animData = new ANIM_DATA();
		animData.id = ANIM.ATTACK_LEFT2;
		animData.name = "Base Layer.AttackLeft2";
		animationMap[(int)animData.id] = animData;

		// ATTACK RIGHT 2
		animData = new ANIM_DATA();
		animData.id = ANIM.ATTACK_RIGHT2;
		animData.name = "Base Layer.AttackRight2";
		animationMap[(int)animData.id] = animData;

		// ATTACK 3
		animData = new ANIM_DATA();
		animData.id = ANIM.ATTACK3;
		animData.name = "Base Layer.Attack3";
		animationMap[(int)animData.id] = animData;

		// ATTACK_COMBO_3
		animData = new ANIM_DATA();
		animData.id = ANIM.ATTACK_COMBO3;
		animData.name = "Base Layer.AttackCombo3";
		animationMap[(int)animData.id] = animData;

		// ATTACK_LEFT_3
		animData = new ANIM_DATA();
		animData.id = ANIM.ATTACK_LEFT3;
		animData.name = "Base Layer.AttackLeft3";
		animationMap[(int)animData.id] = animData;

		// ATTACK_RIGHT_3
		animData = new ANIM_DATA();
		animData.id = ANIM.ATTACK_RIGHT3;
		animData.name = "Base Layer.AttackRight3";
		animationMap[(int)animData.id] = animData;

		// TWO HANDED ATTACK
		animData = new ANIM_DATA();
		animData.id = ANIM.TWO_HANDED_ATTACK;
		animData.name = "Base Layer.TwoHandedAttack";
		animationMap[(int)animData.id] = animData;

		// TWO HANDED ATTACK COMBO
		animData = new ANIM_DATA();
		animData.id = ANIM.TWO_HANDED_ATTACK_COMBO;
		animData.name = "Base Layer.TwoHandedAttackCombo";
		animationMap[(int)animData.id] = animData;

		// TWO HANDED ATTACK RIGHT
		animData = new ANIM_DATA();
		animData.id = ANIM.TWO_HANDED_ATTACK_RIGHT;
		animData.name = "Base Layer.TwoHandedAttackRight";
		animationMap[(int)animData.id] = animData;

		// TWO HANDED ATTACK LEFT
		animData = new ANIM_DATA();
		animData.id = ANIM.TWO_HANDED_ATTACK_LEFT;
		animData.name = "Base Layer.TwoHandedAttackLeft";
		animationMap[(int)animData.id] = animData;

		// RUNNING ATTACK
		animData = new ANIM_DATA();
		animData.id = ANIM.RUN_ATTACK;
		animData.name = "Base Layer.RunAttack";
		animationMap[(int)animData.id] = animData;

		// POTION
		animData = new ANIM_DATA();
		animData.id = ANIM.POTION;
		animData.name = "Base Layer.Potion";
		animationMap[(int)animData.id] = animData;

		// DODGE BACKWARD
		animData = new ANIM_DATA();
		animData.id = ANIM.DODGE_BACKWARD;
		animData.name = "Base Layer.DodgeBackward";
		animationMap[(int)animData.id] = animData;

		// DODGE FORWARD
		animData = new ANIM_DATA();
		animData.id = ANIM.DODGE_FORWARD;
		animData.name = "Base Layer.DodgeForward";
		animationMap[(int)animData.id] = animData;

		// DODGE LEFT
		animData = new ANIM_DATA();
		animData.id = ANIM.DODGE_LEFT;
		animData.name = "Base Layer.DodgeLeft";
		animationMap[(int)animData.id] = animData;

		// DODGE RIGHT
		animData = new ANIM_DATA();
		animData.id = ANIM.DODGE_RIGHT;
		animData.name = "Base Layer.DodgeRight";
		animationMap[(int)animData.id] = animData;

		// DEATH1
		animData = new ANIM_DATA();
		// The two death animations get separate keys, each with its own action slot later (27 and
		// 28).
		animData.id = ANIM.DEATH1;
		animData.name = "Base Layer.Death1";
		animationMap[(int)animData.id] = animData;

		// DEATH2
		animData = new ANIM_DATA();
		animData.id = ANIM.DEATH2;
		animData.name = "Base Layer.Death2";
		animationMap[(int)animData.id] = animData;
	}

	/// <summary>
	/// Adds the animation data to list.
	/// </summary>
	/// <param name="animData">Animation data.</param>
	protected void AddAnimationDataToList(ANIM_DATA animData)
	{
	}

	/// <summary>
	/// Fills the action list.
	/// </summary>
	public void FillActionList()
	{
		// Clearing first rebuilds the table; FillAnimationList must already have run, or every
		// animation field below is null.
		actionMap.Clear();
		ACTION_DATA actionData;

		// ACTION_ATTACK
		actionData = new ACTION_DATA();
		// FindAnimationById returns null for an unregistered ANIM, so an id missing from
		// animationMap leaves animation null without any error.
		actionData.animation = FindAnimationById(ANIM.ATTACK);
		// A single-key action triggered by the attack key alone.
		actionData.keyList = new int[1];
		actionData.keyList[0] = Utils.KEY_ATTACK;
		// nextAttackId names the follow-up animation; that follow-up's own entry, slot 4, is the
		// one flagged combo.
		actionData.nextAttackId = ANIM.ATTACK_COMBO;
		// Reach of the attack; the one-handed openers and side attacks use 2.1, and the one-handed
		// combos use 2.
		actionData.range = 2.1f;
		actionData.speedMultiplier = 1;
		// One-handed attacks all share this stamina cost constant.
		actionData.spendsStamina = Utils.ONE_HANDED_WEAPON_STAMINA_SPEND;
		// Stored under slot 1; FindActionDataById reaches it only for an ANIM whose integer value
		// is 1.
		actionMap[1] = actionData;

		//Hit forward
		actionData = new ACTION_DATA();
		actionData.animation = FindAnimationById(ANIM.HIT_FORWARD);
		// Hit reactions clear takeDamage, which defaults to true; no keys are assigned, so keyList
		// stays null for them.
		actionData.takeDamage = false;
		actionMap[2] = actionData;

		//Hit backward
		actionData = new ACTION_DATA();
		actionData.animation = FindAnimationById(ANIM.HIT_BACKWARD);
		actionData.takeDamage = false;
		actionMap[3] = actionData;

		// COMBO ATTACK
		actionData = new ACTION_DATA();
		actionData.animation = FindAnimationById(ANIM.ATTACK_COMBO);
		actionData.keyList = new int[1];
		actionData.keyList[0] = Utils.KEY_ATTACK;
		// combo marks this as the follow-up entry; it has no nextAttackId of its own.
		actionData.combo = true;
		actionData.range = 2f;
		actionData.speedMultiplier = 1;
		actionData.spendsStamina = Utils.ONE_HANDED_WEAPON_STAMINA_SPEND;
		actionMap[4] = actionData;

		// ATTACK LEFT
		actionData = new ACTION_DATA();
		actionData.animation = FindAnimationById(ANIM.ATTACK_LEFT);
		// Side attacks set hardHit, which defaults to false.
		actionData.hardHit = true;
		// Two keys: the direction key first, then the attack key.
		actionData.keyList = new int[2];
		actionData.keyList[0] = Utils.KEY_LEFT;
		actionData.keyList[1] = Utils.KEY_ATTACK;
		actionData.range = 2.1f;
		actionData.speedMultiplier = 1;
		actionData.spendsStamina = Utils.ONE_HANDED_WEAPON_STAMINA_SPEND;
		actionMap[5] = actionData;

		// ATTACK RIGHT
		actionData = new ACTION_DATA();
		actionData.animation = FindAnimationById(ANIM.ATTACK_RIGHT);
		actionData.hardHit = true;
		actionData.keyList = new int[2];
		actionData.keyList[0] = Utils.KEY_RIGHT;
		actionData.keyList[1] = Utils.KEY_ATTACK;
		actionData.range = 2.1f;
		actionData.speedMultiplier = 1;
		actionData.spendsStamina = Utils.ONE_HANDED_WEAPON_STAMINA_SPEND;
		actionMap[6] = actionData;

		// HIT WHEN SHIELD WAS USED
		actionData = new ACTION_DATA();
		actionData.animation = FindAnimationById(ANIM.HIT_SHIELD);
		actionData.takeDamage = false;
		// Slot 7 is never filled, so the table has no entry for that number.
		actionMap[8] = actionData;

		//ACTION_ATTACK2
		actionData = new ACTION_DATA();
		// The second one-handed set repeats the first set's pattern, linked to ATTACK_COMBO2, in
		// slots 9 to 12.
		actionData.animation = FindAnimationById(ANIM.ATTACK2);
		actionData.keyList = new int[1];
		actionData.keyList[0] = Utils.KEY_ATTACK;
		actionData.nextAttackId = ANIM.ATTACK_COMBO2;
		actionData.range = 2f;
		actionData.speedMultiplier = 1;
		actionData.spendsStamina = Utils.ONE_HANDED_WEAPON_STAMINA_SPEND;
		actionMap[9] = actionData;

		//ACTION_ATTACK2 COMBO
		actionData = new ACTION_DATA();
		actionData.animation = FindAnimationById(ANIM.ATTACK_COMBO2);
		actionData.keyList = new int[1];
		actionData.keyList[0] = Utils.KEY_ATTACK;
		actionData.combo = true;
		actionData.range = 2f;
		actionData.speedMultiplier = 1;
		actionData.spendsStamina = Utils.ONE_HANDED_WEAPON_STAMINA_SPEND;
		actionMap[10] = actionData;

		// ATTACK LEFT 2
		actionData = new ACTION_DATA();
		actionData.animation = FindAnimationById(ANIM.ATTACK_LEFT2);
		actionData.hardHit = true;
		actionData.keyList = new int[2];
		actionData.keyList[0] = Utils.KEY_LEFT;
		actionData.keyList[1] = Utils.KEY_ATTACK;
		actionData.range = 2.1f;
		actionData.speedMultiplier = 1;
		actionData.spendsStamina = Utils.ONE_HANDED_WEAPON_STAMINA_SPEND;
		actionMap[11] = actionData;

		// ATTACK RIGHT 2
		actionData = new ACTION_DATA();
		actionData.animation = FindAnimationById(ANIM.ATTACK_RIGHT2);
		actionData.hardHit = true;
		actionData.keyList = new int[2];
		actionData.keyList[0] = Utils.KEY_RIGHT;
		actionData.keyList[1] = Utils.KEY_ATTACK;
		actionData.range = 2.1f;
		actionData.speedMultiplier = 1;
		actionData.spendsStamina = Utils.ONE_HANDED_WEAPON_STAMINA_SPEND;
		actionMap[12] = actionData;

		//ACTION_ATTACK3
		actionData = new ACTION_DATA();
		// The third one-handed set follows the same pattern, linked to ATTACK_COMBO3, in slots 13
		// to 16.
		actionData.animation = FindAnimationById(ANIM.ATTACK3);
		actionData.keyList = new int[1];
		actionData.keyList[0] = Utils.KEY_ATTACK;
		actionData.nextAttackId = ANIM.ATTACK_COMBO3;
		actionData.range = 2f;
		actionData.speedMultiplier = 1;
		actionData.spendsStamina = Utils.ONE_HANDED_WEAPON_STAMINA_SPEND;
		actionMap[13] = actionData;

		//ACTION_ATTACK3 COMBO
		actionData = new ACTION_DATA();
		actionData.animation = FindAnimationById(ANIM.ATTACK_COMBO3);
		actionData.keyList = new int[1];
		actionData.keyList[0] = Utils.KEY_ATTACK;
		actionData.combo = true;
		actionData.range = 2f;
		actionData.speedMultiplier = 1;
		actionData.spendsStamina = Utils.ONE_HANDED_WEAPON_STAMINA_SPEND;
		actionMap[14] = actionData;

		// ATTACK LEFT 3
		actionData = new ACTION_DATA();
		actionData.animation = FindAnimationById(ANIM.ATTACK_LEFT3);
		actionData.hardHit = true;
		actionData.keyList = new int[2];
		actionData.keyList[0] = Utils.KEY_LEFT;
		actionData.keyList[1] = Utils.KEY_ATTACK;
		actionData.range = 2.1f;
		actionData.speedMultiplier = 1;
		actionData.spendsStamina = Utils.ONE_HANDED_WEAPON_STAMINA_SPEND;
		actionMap[15] = actionData;

		// ATTACK RIGHT 3
		actionData = new ACTION_DATA();
		actionData.animation = FindAnimationById(ANIM.ATTACK_RIGHT3);
		actionData.hardHit = true;
		actionData.keyList = new int[2];
		actionData.keyList[0] = Utils.KEY_RIGHT;
		actionData.keyList[1] = Utils.KEY_ATTACK;
		actionData.range = 2.1f;
		actionData.speedMultiplier = 1;
		actionData.spendsStamina = Utils.ONE_HANDED_WEAPON_STAMINA_SPEND;
		actionMap[16] = actionData;

		//TWO HANDED ATTACK
		actionData = new ACTION_DATA();
		actionData.animation = FindAnimationById(ANIM.TWO_HANDED_ATTACK);
		actionData.keyList = new int[1];
		actionData.keyList[0] = Utils.KEY_ATTACK;
		actionData.nextAttackId = ANIM.TWO_HANDED_ATTACK_COMBO;
		// Two-handed attacks reach farther (2.8, and 3 for the combo) and use the two-handed
		// stamina cost.
		actionData.range = 2.8f;
		actionData.speedMultiplier = 1;
		actionData.spendsStamina = Utils.TWO_HANDED_WEAPON_STAMINA_SPEND;
		actionMap[17] = actionData;

		//TWO HANDED ATTACK COMBO
		actionData = new ACTION_DATA();
		actionData.animation = FindAnimationById(ANIM.TWO_HANDED_ATTACK_COMBO);
		actionData.keyList = new int[1];
		actionData.keyList[0] = Utils.KEY_ATTACK;
		actionData.combo = true;
		actionData.range = 3f;
		actionData.speedMultiplier = 1;
		actionData.spendsStamina = Utils.TWO_HANDED_WEAPON_STAMINA_SPEND;
		actionMap[18] = actionData;

		// TWO HANDED ATTACK RIGHT
		actionData = new ACTION_DATA();
		actionData.animation = FindAnimationById(ANIM.TWO_HANDED_ATTACK_RIGHT);
		actionData.hardHit = true;
		// Unlike the one-handed side attacks, the two-handed side attacks list only the attack
		// key; combo is set to false, which is also its default.
		actionData.keyList = new int[1];
		actionData.keyList[0] = Utils.KEY_ATTACK;
		actionData.combo = false;
		actionData.range = 2.8f;
		actionData.speedMultiplier = 1;
		actionData.spendsStamina = Utils.TWO_HANDED_WEAPON_STAMINA_SPEND;
		actionMap[19] = actionData;

		// TWO HANDED ATTACK LEFT
		actionData = new ACTION_DATA();
		actionData.animation = FindAnimationById(ANIM.TWO_HANDED_ATTACK_LEFT);
		actionData.hardHit = true;
		actionData.keyList = new int[1];
		actionData.keyList[0] = Utils.KEY_ATTACK;
		actionData.combo = false;
		actionData.range = 2.8f;
		actionData.speedMultiplier = 1;
		actionData.spendsStamina = Utils.TWO_HANDED_WEAPON_STAMINA_SPEND;
		actionMap[20] = actionData;

		//RUNNING ATTACK
		actionData = new ACTION_DATA();
		actionData.animation = FindAnimationById(ANIM.RUN_ATTACK);
		actionData.hardHit = true;
		// Element 0 keeps the int default of 0; only element 1 is set to the attack key.
		actionData.keyList = new int[2];
		actionData.keyList[1] = Utils.KEY_ATTACK;
		actionData.range = 3f;
		// whenRun marks the running attack; no stamina cost is assigned here, so spendsStamina
		// stays 0.
		actionData.whenRun = true;
		actionData.speedMultiplier = 1;
		actionMap[21] = actionData;

		//DRINK POTION
		actionData = new ACTION_DATA();
		actionData.animation = FindAnimationById(ANIM.POTION);
		actionData.hardHit = false;
		actionData.keyList = new int[1];
		actionData.keyList[0] = Utils.KEY_ATTACK;
		// The potion action has zero reach, is not a hard hit and clears takeDamage.
		actionData.range = 0;
		actionData.takeDamage = false;
		actionData.speedMultiplier = 1;
		// No stamina cost is assigned, so spendsStamina stays 0 for the potion.
		actionMap[22] = actionData;

		//DODGE BACKWARD
		actionData = new ACTION_DATA();
		actionData.animation = FindAnimationById(ANIM.DODGE_BACKWARD);
		actionData.takeDamage = false;
		actionData.speedMultiplier = 1;
		// The four dodges share one stamina cost constant, have no keys, and clear takeDamage.
		actionData.spendsStamina = Utils.DODGE_STAMINA_SPEND;
		actionMap[23] = actionData;

		//DODGE FORWARD
		actionData = new ACTION_DATA();
		actionData.animation = FindAnimationById(ANIM.DODGE_FORWARD);
		actionData.takeDamage = false;
		actionData.speedMultiplier = 1;
		actionData.spendsStamina = Utils.DODGE_STAMINA_SPEND;
		actionMap[24] = actionData;

		//DODGE LEFT
		actionData = new ACTION_DATA();
		actionData.animation = FindAnimationById(ANIM.DODGE_LEFT);
		actionData.takeDamage = false;
		actionData.speedMultiplier = 1;
		actionData.spendsStamina = Utils.DODGE_STAMINA_SPEND;
		actionMap[25] = actionData;

		//DODGE RIGHT
		actionData = new ACTION_DATA();
		actionData.animation = FindAnimationById(ANIM.DODGE_RIGHT);
		actionData.takeDamage = false;
		actionData.speedMultiplier = 1;
		actionData.spendsStamina = Utils.DODGE_STAMINA_SPEND;
		actionMap[26] = actionData;

		//DEATH 1
		actionData = new ACTION_DATA();
		// Death actions have no keys, reach or stamina cost; only the animation and cleared
		// takeDamage are set.
		actionData.animation = FindAnimationById(ANIM.DEATH1);
		actionData.takeDamage = false;
		actionData.speedMultiplier = 1;
		actionMap[27] = actionData;

		//DEATH 2
		actionData = new ACTION_DATA();
		actionData.animation = FindAnimationById(ANIM.DEATH2);
		actionData.takeDamage = false;
		actionData.speedMultiplier = 1;
		actionMap[28] = actionData;
	}

	/// <summary>
	/// Finds the animation by identifier.
	/// </summary>
	/// <returns>The animation by identifier.</returns>
	/// <param name="id">Identifier.</param>
	public ANIM_DATA FindAnimationById(ANIM id)
	{
		// Returns null for an id that is not registered, for example before FillAnimationList has
		// run.
		if (!animationMap.ContainsKey((int)id))
		{
			return null;
		}

		return (ANIM_DATA)animationMap[(int)id];
	}

	/// <summary>
	/// Gets the action map.
	/// </summary>
	/// <returns>The action map.</returns>
	public Hashtable GetActionMap()
	{
		// Returns the table itself, not a copy, so a caller that changes it changes this
		// character's actions.
		return actionMap;
	}

	/// <summary>
	/// Finds the action data by identifier.
	/// </summary>
	/// <returns>The action data by identifier.</returns>
	/// <param name="id">Identifier.</param>
	public ACTION_DATA FindActionDataById(ANIM id)
	{
		// The ANIM is cast to int and used as a slot number, so only ANIM values whose integers
		// are 1 to 28 (except 7) can find an entry; any other value returns null.
		if (!actionMap.ContainsKey((int)id))
		{
			return null;
		}

		return (ACTION_DATA)actionMap[(int)id];
	}

	/// <summary>
	/// Gets the skin.
	/// </summary>
	/// <returns>The skin.</returns>
	public CHARACTER GetSkin()
	{
		return type;
	}

	/// <summary>
	/// Gets the gender.
	/// </summary>
	/// <returns>The gender.</returns>
	public GENDER GetGender()
	{
		// The skin-to-gender mapping comes from the global game controller.
		return @global.gameController.GetGenderBySkin(type);
	}

	/// <summary>
	/// Gets the helmet scale factor.
	/// </summary>
	/// <returns>The helmet scale factor.</returns>
	public float GetHelmetScaleFactor()
	{
		// Gladiator helmets scale by 1.2 and female elven helmets by 1.15; every other skin uses
		// 1.
		if (type == CHARACTER.GLADIATOR)
			return 1.2f;
		else if (type == CHARACTER.FEMALE_ELVEN)
			return 1.15f;

		return 1;
	}

	/// <summary>
	/// Gets the type of the blood.
	/// </summary>
	/// <returns>The blood type.</returns>
	public BLOOD_TYPE GetBloodType()
	{
		// Skeleton and undead skins return BLOOD_TYPE.NONE; every other skin returns
		// BLOOD_TYPE.BLOOD.
		if (type == CHARACTER.SKELETON || type == CHARACTER.UNDEAD)
			return BLOOD_TYPE.NONE;

		return BLOOD_TYPE.BLOOD;
	}
}
