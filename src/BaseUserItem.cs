/*
 * Runs an equipped weapon or shield at play time. Init must run first. It stores the
 * UserItemPrefab data and adds an AudioSource. It loads clips for the item's kind. It then
 * prepares either hidden shield-break fragments or a critical-hit trail sized from the item's box
 * collider, and calls Reset to set shield health. Most stat getters read straight through to the
 * stored data. TakeDamage lowers shield health and reports when it reaches zero, and BreakShield
 * throws the fragments apart. Each played sound goes through the shared audio controller and is
 * also registered with the level controller. Update switches the trail off once its deadline
 * passes.
 */
using UnityEngine;
using CodeStage;
using CodeStage.AntiCheat;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class BaseUserItem : MonoBehaviour
{
    public BODY_SEGMENT segmentIndex = BODY_SEGMENT.LEFT_HAND;
    public USER_ITEM_TYPE type = USER_ITEM_TYPE.WEAPON;
    public int DBid;
    /// <summary>
    /// A value of 0 means unlimited uses in IsCanUse; any other value caps how many times Use may
    /// be counted before the weapon stops being usable.
    /// </summary>
    public ObscuredInt useMaxCount = 0;

    public ANIM attackAnimation = ANIM.ATTACK;
    public ANIM attackComboAnimation = ANIM.ATTACK_COMBO;
    public ANIM attackLeftAnimation = ANIM.ATTACK_LEFT;
    public ANIM atackRightAnimation = ANIM.ATTACK_RIGHT;

    /// <summary>
    /// Init replaces these prefab references with instantiated copies. The copies stay inactive
    /// until BreakShield places and launches them.
    /// </summary>
    public Transform breakedShieldPart1 = null;
    public Transform breakedShieldPart2 = null;
    private AutoFadeOut breakedShieldFade1 = null;
    private AutoFadeOut breakedShieldFade2 = null;

    public bool woodenShield = false;
    public ShieldEffect shieldEffect = null;

	// sounds
    private AudioClip sndSwoosh = null;
    private AudioClip sndSwoosh2 = null;
    private AudioClip sndHit = null;
    private AudioClip sndHit2 = null;
    private AudioClip sndSlice = null;

	// shield data
    private ObscuredInt shieldHealth = 0;
    private ObscuredInt shieldStartHealth = 0;

	// weapon data
    private BodyPart bodyPart;
    /// <summary>
    /// Counts calls to Use and is compared against useMaxCount. Reset puts it back to zero for
    /// every item type.
    /// </summary>
    private ObscuredInt useCount = 0;
    private WeaponEffect effect = null;
    private UserItemPrefab data = null;

    // critical hit trail
    private TrailRenderer critialHitTrail = null;
    /// <summary>
    /// A Time.time deadline for the trail. 0 means no trail is active, and Update then keeps the
    /// trail disabled.
    /// </summary>
    private float critialHitTrailTime = 0f;

	// audio
    private AudioSource audioSrc = null;

    private Renderer[] renderers = null;

    /// <summary>
    /// Most other members read data, audioSrc or the components created here, so this must be
    /// called before the item is used.
    /// </summary>
    public void Init(UserItemPrefab newData, ObscuredInt shieldHealthBoost)
    {
	    data = newData;
        bodyPart = GetComponent<BodyPart>();
		audioSrc = gameObject.AddComponent<AudioSource>();
		audioSrc.maxDistance = 30.0f;
        // A spatial blend of 1 makes the source fully 3D, so the sound is positioned in the world
        // and heard up to maxDistance 30.
        audioSrc.spatialBlend = 1.0f;
	    renderers = GetComponentsInChildren<Renderer>();

	    // Runs after data is assigned because IsDemonShield, IsSeverance and IsTwoHandedWeapon
	    // decide which clips load.
	    LoadSounds();

        if (type == USER_ITEM_TYPE.SHIELD)
        {
            // break effect
            if (breakedShieldPart1 != null && breakedShieldPart2 != null)
            {
                // Each shield gets its own fragment copies; from here on the field points at the
                // instance, not the prefab.
                breakedShieldPart1 = Instantiate(breakedShieldPart1) as Transform;
                breakedShieldFade1 = breakedShieldPart1.GetComponentInChildren<AutoFadeOut>();
                breakedShieldPart1.gameObject.SetActive(false);

                breakedShieldPart2 = Instantiate(breakedShieldPart2) as Transform;
                breakedShieldFade2 = breakedShieldPart2.GetComponentInChildren<AutoFadeOut>();
                breakedShieldPart2.gameObject.SetActive(false);
            }
        }
        else if (type == USER_ITEM_TYPE.WEAPON)
        {
            critialHitTrail = gameObject.AddComponent<TrailRenderer>();
            critialHitTrail.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            critialHitTrail.receiveShadows = false;
            // The trail starts enabled, but Update turns it off on the next frame because
            // critialHitTrailTime is still 0.
            critialHitTrail.material = Resources.Load("Swoosh01") as Material;
            critialHitTrail.useLightProbes = false;
		    critialHitTrail.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
            critialHitTrail.time = 0.4f;

            // The trail width is the collider's largest world-space extent minus 0.1. For example,
            // bounds of 0.2 by 1.2 by 0.1 give a width of 1.1 at both ends. Without a BoxCollider
            // the TrailRenderer keeps its default widths.
            var collider = GetComponentInChildren<BoxCollider>();
            if(collider != null) {
                var width = collider.bounds.size.x;
                if(collider.bounds.size.y > width) {
                    width = collider.bounds.size.y;
                }
                if(collider.bounds.size.z > width) {
                    width = collider.bounds.size.z;
                }
                critialHitTrail.startWidth = width - 0.1f;
                critialHitTrail.endWidth = critialHitTrail.startWidth;
            }
        }

        // Done last so that shield health can be computed from the data stored above.
        Reset(shieldHealthBoost);
    }

    /// <summary>
    /// Shields are usable while health is above zero. A weapon with useMaxCount 3 allows three Use
    /// calls, and the fourth check returns false. Any other item type is always usable.
    /// </summary>
    public bool IsCanUse() {
        if (type == USER_ITEM_TYPE.SHIELD) {
            return shieldHealth > 0;
        } else if (type == USER_ITEM_TYPE.WEAPON) {
            if (useMaxCount == 0) {
                return true;
            }
            return useCount < useMaxCount;
        }

        return true;
    }

	/// <summary>
	/// Fetches the ShieldEffect component every time the object is enabled, overwriting the public
	/// field. It switches the effect off so a re-enabled shield starts without the hit glow.
	/// </summary>
	private void OnEnable()
	{
	    if (type == USER_ITEM_TYPE.SHIELD)
		{
            shieldEffect = GetComponent<ShieldEffect>();
            if (shieldEffect != null)
            {
                shieldEffect.Enable(false);
            }
		}
	}

	/// <summary>
	/// While a deadline is set, the trail stays on until Time.time passes it; then the timer is
	/// cleared and the trail disabled. With no deadline, the trail is forced off every frame.
	/// </summary>
	private void Update()
    {
        if (critialHitTrail != null)
        {
            if (critialHitTrailTime != 0)
            {
                if (critialHitTrailTime < Time.time)
                {
                    critialHitTrailTime = 0;
                    critialHitTrail.enabled = false;
                }
            }
            else
            {
                critialHitTrail.enabled = false;
            }
        }
    }

	// =======================================================================================================
    // sound
    // =======================================================================================================
    private void LoadSounds()
    {
        // For shields, the demon clip takes precedence over wooden, and metal is the fallback. For
        // weapons, severing weapons also load a slice clip, while blunt ones leave sndSlice null.
        if (type == USER_ITEM_TYPE.SHIELD) {
            if (IsDemonShield()) {
                Utils.LoadSound("Sounds/Weapons/demon_shield_hit", out sndHit);
            }
            else if (woodenShield) {
                Utils.LoadSound("Sounds/Weapons/wooden_shield_hit", out sndHit);
            }
            else {
                Utils.LoadSound("Sounds/Weapons/metal_shield_hit", out sndHit);
            }
        } else if (type == USER_ITEM_TYPE.WEAPON) {
            if (IsTwoHandedWeapon()) {
	            Utils.LoadSound("Sounds/Weapons/slow_swosh1", out sndSwoosh);
                Utils.LoadSound("Sounds/Weapons/slow_swosh2", out sndSwoosh2);
            } else {
                Utils.LoadSound("Sounds/Weapons/swosh1", out sndSwoosh);
                Utils.LoadSound("Sounds/Weapons/swosh2", out sndSwoosh2);
            }

            if (IsSeverance()) {
                Utils.LoadSound("Sounds/Weapons/body_hit1", out sndHit);
                Utils.LoadSound("Sounds/Weapons/body_hit2", out sndHit2);
                Utils.LoadSound("Sounds/Weapons/slice1", out sndSlice);
            }
            else {
                Utils.LoadSound("Sounds/Weapons/blunt_hit1", out sndHit);
                Utils.LoadSound("Sounds/Weapons/blunt_hit2", out sndHit2);
            }
        }
	}

    public void PlaySwooshSound(MonoPlayer owner)
    {
        // The integer Random.Range(0, 2) returns 0 or 1, so the two swoosh clips play with equal
        // chance.
        AudioClip snd = (UnityEngine.Random.Range(0, 2) == 0) ? sndSwoosh : sndSwoosh2;
        PlaySound(snd, owner);
    }

    public void PlayShieldHitEffect(AudioSource src, MonoPlayer owner, bool lastHit)
    {
        // Plays on the caller's AudioSource rather than this item's own. The shield glow is turned
        // on only when the hit is not the last one.
        PlaySound(src, sndHit, owner);

	    if (lastHit == false)
	    {
            if (shieldEffect != null)
            {
                shieldEffect.Enable(true);
            }
	    }
    }

    public void PlayHitSound(MonoPlayer owner, bool lastHit)
    {
        if (type == USER_ITEM_TYPE.SHIELD) {
            PlaySound(sndHit, owner);
        } else {
            // A severing weapon plays the slice clip on the last hit. Any other hit picks one of
            // the two hit clips at random.
            AudioClip snd = (lastHit == true && IsSeverance() == true) ?
                            sndSlice : ((UnityEngine.Random.Range(0, 2) == 0) ? sndHit : sndHit2);
            PlaySound(snd, owner);
        }

    }

    private void PlaySound(AudioClip sound, MonoPlayer owner)
    {
        PlaySound(audioSrc, sound, owner);
    }

    private void PlaySound(AudioSource src, AudioClip sound, MonoPlayer owner)
    {
		// A null clip is skipped entirely, so no sound event is registered with the level
		// controller either. A random value from 0.6 to 1.0 is passed to the audio controller. The
		// event is logged at the item's position with high priority, a value of 2.5 and the owner.
		if (sound != null) {
			@global.audioController.PlayAudioSource(src, sound, UnityEngine.Random.Range(0.6f, 1.0f));
			@global.gameController.GetLevelController().AddSound(transform.position, SOUND_PRIORITY_TYPE.HIGH, 2.5f, owner);
		}
    }

	// =======================================================================================================
    // critical hit effect
    // =======================================================================================================
    public void EnableCriticalHitTrail()
    {
        // The trail lasts 0.35 seconds from now, after which Update disables it. Its fade time is
        // shortened from the 0.4 set in Init to 0.2.
        critialHitTrailTime = Time.time + 0.35f;
        critialHitTrail.time = 0.2f;
        critialHitTrail.enabled = true;
    }

	// =======================================================================================================
    // shield
    // =======================================================================================================
    public void Reset(ObscuredInt shieldHealthBoost)
    {
        // The use counter is cleared for every item type, but only shields recompute health. For
        // example, shieldValue 100 with a boost of 20 gives 120. That value is also kept as the
        // start health that GetShieldStartHealth returns.
        useCount = 0;

        if (type != USER_ITEM_TYPE.SHIELD)
        {
            return;
        }
        shieldHealth = data.shieldValue + shieldHealthBoost;
        shieldStartHealth = shieldHealth;
    }

    public int GetShieldStartHealth()
    {
        return shieldStartHealth;
    }

    /// <summary>
    /// Returns true once health reaches zero or below, storing 0 instead of a negative value. For
    /// example, health 30 with damage 50 leaves 0 and returns true, while damage 10 leaves 20 and
    /// returns false.
    /// </summary>
    public bool TakeDamage(int damage)
    {
        shieldHealth = shieldHealth - damage;
        if (shieldHealth <= 0)
        {
			shieldHealth = 0;
            return true;
        }
        return false;
    }

    public bool IsShield()
    {
        return (type == USER_ITEM_TYPE.SHIELD);
    }

    public int GetShieldRange()
    {
        return data.shieldRange;
    }
    public ObscuredInt GetShieldHealth()
    {
        return shieldHealth;
    }

    public void SetShieldHealth(ObscuredInt health)
    {
        shieldHealth = health;
    }

    public ObscuredBool IsDemonShield()
    {
        return data.demonShield;
    }

    public BodyPart GetBodyPart()
    {
        return bodyPart;
    }

    public bool IsAutoActivated()
    {
        return data.IsAutoActivated();
    }

    public bool IsArchery() {
        return DBid == 1000;
    }

    public bool IsTwoHandedWeapon() {
        return Utils.IsTwoHandedWeapon(DBid);
    }

	// =======================================================================================================
    // weapon
    //======================================================================================================
    public ObscuredInt GetDamage()
    {
        return data.damage;
    }

    public ObscuredBool IsPenetrationBlow()
    {
        return data.penetratingBlow;
    }

    public void SetWeaponEffect(WeaponEffect effectNew)
    {
        effect = effectNew;
    }

    public void EnableEffect(bool state)
    {
        if (effect != null)
        {
            effect.Enable(state);
        }
    }

    public ObscuredInt GetCriticalChance()
    {
        return data.criticalHitChance;
    }

    public ObscuredBool IsPoisoned()
    {
        return data.poisoned;
    }

    public ObscuredBool IsKillHealthRegeneration() {
        return data.killHealthRegeneration;
    }

    public ObscuredBool IsShieldDestroyer()
    {
        return data.shieldDestroyer;
    }

    public ObscuredBool IsVampire()
    {
        return data.vampire;
    }

    public ObscuredBool IsSeverance()
    {
        return data.severance;
    }

    public void BreakShield()
    {
        // The hit glow is turned off even when the shield has no fragments to throw.
        if (shieldEffect != null)
        {
            shieldEffect.Enable(false);
        }

		if (breakedShieldPart1 == null || breakedShieldPart2 == null)
        {
            return;
        }

        // 1
        breakedShieldFade1.Reset();

        breakedShieldPart1.transform.position = transform.position;
        breakedShieldPart1.transform.rotation = transform.rotation;
        breakedShieldPart1.gameObject.SetActive(true);

        // 2
        breakedShieldFade2.Reset();

        breakedShieldPart2.transform.position = transform.position;
        breakedShieldPart2.transform.rotation = transform.rotation;
        breakedShieldPart2.gameObject.SetActive(true);

        // Both push directions come from part 1's right vector, one positive and one negated, each
        // tilted upward by 0.25. This sends the halves apart in opposite directions with a random
        // force of 200–400 and a random torque of 200–430.
        Rigidbody rigidbody2D = breakedShieldPart1.GetComponent<Rigidbody>();
        rigidbody2D.AddForce((breakedShieldPart1.transform.right + new Vector3(0, 0.25f, 0)) * UnityEngine.Random.Range(200f, 400f));
        rigidbody2D.AddTorque(breakedShieldPart1.forward * UnityEngine.Random.Range(200f, 430f));

        rigidbody2D = breakedShieldPart2.GetComponent<Rigidbody>();
        rigidbody2D.AddForce((-breakedShieldPart1.transform.right + new Vector3(0, 0.25f, 0)) * UnityEngine.Random.Range(200f, 400f));
        rigidbody2D.AddTorque(breakedShieldPart2.forward * UnityEngine.Random.Range(200f, 430f));
    }

    public void SetOn()
    {
        gameObject.SetActive(true);

        // The renderer list is fetched again so that children added since Init are included, and
        // every one is switched back on.
        renderers = GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; ++i)
        {
            renderers[i].enabled = true;
        }
    }

    public void Clear()
    {
        // Forces both fragment fades to destroy themselves. It acts only when both fragment copies
        // exist.
        if (breakedShieldPart1 != null && breakedShieldPart2 != null)
        {
            breakedShieldFade1.ForceDestroy();
            breakedShieldFade2.ForceDestroy();
        }
    }

    public void Use(MonoPlayer owner) {
        // Advances the count that IsCanUse compares with useMaxCount.
        useCount++;

        // The item data is looked up again by DBid instead of using the stored field, which this
        // local hides. Its healthUp value is handed to the owner's UsePotion.
        UserItemPrefab data = @global.gameController.GetUserItemDataById(DBid);
        owner.UsePotion((int)data.healthUp);
    }
}
