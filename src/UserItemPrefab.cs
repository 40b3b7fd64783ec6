/*
 * Stores an item's designer-set stats as a component on its prefab, with most numeric and flag
 * values kept in obscured types. BaseUserItem reads these through its getters. GetItemText builds
 * a localized, multi-line description whose content depends on which category Utils places the
 * DBid in: weapon, shield, helmet or other item. Damage boost and health regeneration lines are
 * appended for every category. IsAvailable defers to the game controller's Item record with the
 * same id.
 */
using UnityEngine;
using CodeStage;
using CodeStage.AntiCheat;
using CodeStage.AntiCheat.ObscuredTypes;

public class UserItemPrefab : MonoBehaviour
{
	public int DBid;
    public ObscuredBool ignoreByBot = false;
    public bool autoActivated = false;
    public ObscuredInt level = 1;
    public bool severance = true;
    public BODY_SEGMENT bodySegment = BODY_SEGMENT.RIGHT_HAND;
	public Sprite image;
	public string titleId = string.Empty;

    public ObscuredInt criticalHitChance = 0;
    public ObscuredInt damage = 0;
    public ObscuredBool penetratingBlow = false;
    public ObscuredBool poisoned = false;
    public ObscuredBool killHealthRegeneration = false;
    public ObscuredBool shieldDestroyer = false;
    public ObscuredBool vampire = false;
    public ObscuredBool curse = false;
    /// <summary>
    /// The base shield health; BaseUserItem.Reset adds a shield health boost to it.
    /// </summary>
    public ObscuredInt shieldValue = 0;
    public ObscuredBool demonShield = false;
    public ObscuredInt shieldRange = 0;
    public ObscuredBool healthRegeneration = false;
    public ObscuredInt criticalHitChanceBoost = 0;
    public ObscuredInt criticalHitDamageBoost = 0;
    public ObscuredInt damageBoost = 0;
    public ObscuredBool poisonHeal = false;
    public ObscuredInt poisonDamageBoost = 0;
    public ObscuredInt healthBoost = 0;
    public ObscuredBool curseHeal = false;
    public ObscuredInt healthUp = 0;
    public ObscuredInt defense = 0;
    public ObscuredInt shieldHealthBoost = 0;
    public ObscuredInt price = 0;

    public ObscuredInt duration = 0;
    public bool woodenShield = false;
    public ObscuredInt category = 0;

    public bool IsAutoActivated() {
        return autoActivated;
    }

    public string GetItemText() {
        string text = string.Empty;

        if (Utils.IsWeapon(DBid))
        {
            // The weapon text starts with damage and critical chance lines. Each enabled flag then
            // appends its own symbol-marked line, in this fixed order.
            text = string.Format("{0}: {1}\n{2}: {3}%", LocalizationController.GetText("Damage"), damage, LocalizationController.GetText("CriticalHitChance"), criticalHitChance);
            if (poisoned)
            {
                text = string.Format("{0}\n{1} {2}", text, "☢", LocalizationController.GetText("Poisoned"));
            }
            if (killHealthRegeneration)
            {
                text = string.Format("{0}\n{1} {2}: +{3}", text, "✚", LocalizationController.GetText("KillHealthRegeneration"), Utils.KILLER_HEALTH_REGENERATION_VALUE);
            }
            if (shieldDestroyer)
            {
                text = string.Format("{0}\n{1} {2}", text, "⊛", LocalizationController.GetText("ShieldDestroyer"));
            }
            if (vampire)
            {
                text = string.Format("{0}\n{1} {2}: +{3}", text, "✚", LocalizationController.GetText("Vampire"), Utils.VAMPIRE_HEALTH_BONUS_VALUE);
            }
            if (curse)
            {
                text = string.Format("{0}\n{1} {2}", text, "☠", LocalizationController.GetText("Curse"));
            }
            if (penetratingBlow)
            {
                text = string.Format("{0}\n{1} {2}", text, "➠", LocalizationController.GetText("PenetratingBlow"));
            }
        }
		else if (Utils.IsShield(DBid))
		{
            text = string.Format("{0}: {1}", LocalizationController.GetText("Strength"), shieldValue);
            if (demonShield)
            {
                text = string.Format("{0}\n{1} {2}", text, "☠", LocalizationController.GetText("DemonShield"));
            }
            // The degree sign follows the range value, so a range of 90 shows as 90°.
            var strDeg = '\u00B0';
            text = string.Format("{0}\n{1}: {2}{3}", text, LocalizationController.GetText("ShieldRange"), shieldRange, strDeg);
		}
        else if (Utils.IsHelmet(DBid))
        {
            // Each branch assigns text rather than appending to it. If both values are positive,
            // only the defense line remains.
            if (healthBoost > 0)
            {
                text = string.Format("{0}: +{1}", LocalizationController.GetText("Profile.PersonalData.Health"), healthBoost);
            }
            if (defense > 0)
            {
                text = string.Format("{0}: +{1}", LocalizationController.GetText("Defense"), defense);
            }
        }
        else if (Utils.IsItem(DBid))
        {
            // Only the first positive boost in this chain is shown. healthUp is then always added
            // on a new line, so an item with only healthUp 50 produces text that begins with a
            // newline.
            if (criticalHitChanceBoost > 0)
            {
                text = string.Format("{0}: +{1}%", LocalizationController.GetText("CriticalHitChanceBoost"), criticalHitChanceBoost);
            }
            else if (criticalHitDamageBoost > 0)
            {
                text = string.Format("{0}: +{1}", LocalizationController.GetText("CriticalHitDamageBoost"), criticalHitDamageBoost);
            }
            else if (poisonHeal)
            {
                text = LocalizationController.GetText("PoisonHeal");
            }
            else if (poisonDamageBoost > 0)
            {
                text = string.Format("{0}: +{1}", LocalizationController.GetText("PoisonDamageBoost"), poisonDamageBoost);
                
            }
            else if (curseHeal)
            {
                text = LocalizationController.GetText("CurseHeal");
            }
            else if (shieldHealthBoost > 0)
            {
                text = string.Format("{0} {1}: +{2}", "✚", LocalizationController.GetText("ShieldHealthUp"), shieldHealthBoost);
            }

            if (healthUp > 0)
            {
                text = string.Format("{0}\n{1} {2}: +{3}", text, "✚", LocalizationController.GetText("HealthUp"), healthUp);
            }
        }


        // These two lines apply to every category. A newline separator is inserted only when the
        // text already has content.
        if (damageBoost > 0)
        {
            if (!string.IsNullOrEmpty(text))
            {
                text = string.Format("{0}\n", text);
            }
            text = string.Format("{0}{1}: +{2}", text, LocalizationController.GetText("DamageBoost"), damageBoost);
        }
		if (healthRegeneration)
		{
            if (!string.IsNullOrEmpty(text))
            {
                text = string.Format("{0}\n", text);
            }
            text = string.Format("{0}{1} {2}", text, "✚", LocalizationController.GetText("HealthRegeneration"));
		}
        return text;
    }

    /// <summary>
    /// A null lookup from the game controller yields false; otherwise the Item's own availability
    /// decides.
    /// </summary>
    public bool IsAvailable() {
        Item item = @global.gameController.GetItemById(DBid);
        return item != null && item.IsAvailable();
    }

    public Sprite GetImage() {
        return image;
    }
}
