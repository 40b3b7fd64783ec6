/*
 * Builds one quest opponent's level and loadout from text fields set in the editor, where "auto"
 * means a random pick from the controller's lists for the bot's level. Generate must run first,
 * because it fills currLevel and currWeapon, which the getters read; GetShieldId also depends on
 * the chosen weapon. The helmet, the items, the shield and the skin are rolled again on each call,
 * not cached.
 */
using UnityEngine;

public class QuestBot : MonoBehaviour
{
	private int currLevel = 0;
	private int currWeapon = 0;
	public bool boss = false;
	public bool single = false;
	public int aiMinLevel = 100;
	public int aiMaxLevel = 100;

	/// <summary>
	/// Non-auto values are a number for level or character, or comma-separated item ids; for
	/// weapon, helmet and shield only the first id counts.
	/// </summary>
	public string level = "auto";
	public string weapon = "auto";
	public string shield = "auto";
	public string helmet = "auto";
	public string items = "auto";
	public string nick = "auto";
	public string character = "auto";
	
	[System.NonSerialized]
	public bool removed = false;

	public void Generate()
	{
		CalculateLevel();
		CalculateWeapon();
	}

	private void CalculateLevel()
	{
		if (level == "auto")
		{

			int lvl = (int)global.gameController.GetUserLevel();
			bool traning = global.networkController.isTraning;

			int randomLvl = 0;
			if (!traning)
			{
				randomLvl = global.networkController.GetLevelLimit() == 0? 3: 1;
			}

			// Training adds nothing. Otherwise 0 to 3 levels are added when there is no level
			// limit and 0 to 1 when there is one; e.g. user level 5 with no limit gives 5 to 8.
			int botLvl = lvl + Random.Range(0, randomLvl + 1);
			if (botLvl < 1) botLvl = 1;
			currLevel = botLvl;
		}
		else
		{
			currLevel = System.Convert.ToInt32(level);
		}
	}

	private void CalculateWeapon()
	{

		// Any string containing "auto" picks at random; auto strings the code does not recognize
		// use weapon type 0.
		if (weapon.Contains("auto"))
		{
			int weaponType = 0;
			if (weapon == "auto_sword")
			{
				weaponType = 1;
			}
			else if (weapon == "auto_axe")
			{
				weaponType = 2;
			}
			else if (weapon == "auto_sword2")
			{
				weaponType = 3;
			}

			System.Collections.ArrayList weapons = global.gameController.GetBotWeaponList(currLevel, weaponType, boss);
			// A boss with no boss weapons for its level falls back to the regular list.
			if (boss && weapons.Count <= 0) weapons = global.gameController.GetBotWeaponList(currLevel, weaponType, false);
			int random = Random.Range(0, weapons.Count);
			UserItemPrefab weaponItem = (UserItemPrefab)(weapons[random]);
			currWeapon = weaponItem.DBid;
		}
		else
		{
			string[] weaponsIds = GetArrayFromString(weapon);
			if (weaponsIds == null || weaponsIds.Length < 1)
			{
				Debug.LogError("Bot weapon is not set!");
				currWeapon = 1;
				return;
			}
			currWeapon = System.Convert.ToInt32(weaponsIds[0]);
		}
	}

	public int GetSkin()
	{
		if (character == "auto")
		{
			System.Collections.ArrayList characters = global.gameController.GetBotSkinList(currLevel);
			return (int)characters[Random.Range(0, characters.Count)];
		}

		// A fixed skin at or above the controller's maximum is logged and replaced by 0.
		int skin = System.Convert.ToInt32(character);
		if (skin < (int)global.gameController.GetMaxCharacters())
		{
			return skin;
		}
		Debug.LogError("Invalid skin: " + skin);
		return 0;
	}

	public int GetAiLevel()
	{
		// Training always returns 10. The controller's battle bot scales with level: below 3 it is
		// level times 15, otherwise 95, each shifted by -5 to 5; e.g. level 2 gives 25 to 35.
		if (global.networkController.isTraning) return 10;

		if (global.gameController.battleBot == this)
		{
			return (currLevel < 3? currLevel*15: 95) + Random.Range(-5, 6);
		}

		// Other bots use the inclusive range from min to max; equal bounds return that value
		// directly.
		if (aiMinLevel == aiMaxLevel) return aiMaxLevel;
		return Random.Range(aiMinLevel, aiMaxLevel + 1);
	}

	public string GetName()
	{
		return nick;
	}

	public int GetLevel()
	{
		return currLevel;
	}

	public int GetHelmetId()
	{
		bool traning = global.networkController.isTraning;
		if (helmet == "auto")
		{
			System.Collections.ArrayList helmets = global.gameController.GetBotHelmetList(currLevel);
			if (helmets.Count > 0 && !traning)
			{
				// Levels above 3 always get a helmet when one exists. Below that, the roll
				// succeeds with chance level/8; e.g. level 2 needs 6 or 7 from 0–7, a 2 in 8
				// chance.
				if (currLevel > 3 || Random.Range(0, 8) >= 8 - currLevel)
				{
					UserItemPrefab helmetItem = (UserItemPrefab)(helmets[Random.Range(0, helmets.Count)]);
					return helmetItem.DBid;
				}
			}

			return 0;
		}
		else
		{
			string[] helmetsIds = GetArrayFromString(helmet);
			if (helmetsIds == null || helmetsIds.Length < 1)
			{
				return 0;
			}
			return System.Convert.ToInt32(helmetsIds[0]);
		}
	}

	public string[] GetItemsIds()
	{
		bool traning = global.networkController.isTraning;
		if (items == "auto")
		{
			System.Collections.ArrayList botItems = global.gameController.GetBotItemList(currLevel);
			if (botItems.Count > 0 && !traning)
			{
				if (currLevel > 3 || Random.Range(0, 8) >= 8 - currLevel)
				{
					// Bots below level 6 carry one random item. Higher bots draw one or two
					// distinct items into a three-slot array whose unused entries stay null.
					if (currLevel < 6)
					{
						UserItemPrefab drinkItem = (UserItemPrefab)(botItems[Random.Range(0, botItems.Count)]);
						string[] item = new string[1];
						item[0] = string.Format("{0}", drinkItem.DBid);
						return item;
					}

					string[] itemIds = new string[3];
					int itemsCount = Random.Range(1, 3);
					for (int i = 0; i < itemsCount; i++)
					{
						if (botItems.Count > 0)
						{
							int value = Random.Range(0, botItems.Count);
							if (value < 0 || value >= botItems.Count) continue;
							UserItemPrefab drinkItem = (UserItemPrefab)(botItems[value]);
							itemIds[i] = string.Format("{0}", drinkItem.DBid);
							botItems.RemoveAt(value);// что бы не повторялись
						}
					}
					return itemIds;
				}
			}
			
			return null;
		}
		else
		{
			return GetArrayFromString(items);
		}
	}

	public int GetWeaponId()
	{
		return currWeapon;
	}

	public int GetShieldId()
	{
		bool traning = global.networkController.isTraning;
		// Two-handed weapons never get a shield, even when one is configured.
		if (Utils.IsTwoHandedWeapon(currWeapon))
		{
			return 0;
		}

		if (shield == "auto")
		{
			// Below level 3 a shield is given six times in ten, on a roll of 4 to 9 out of 0 to 9;
			// from level 3 one is always attempted.
			if (!traning && ((currLevel < 3 && Random.Range(0, 10) > 3) || (currLevel >= 3)))
			{
				System.Collections.ArrayList shields = global.gameController.GetBotShieldList(currLevel);
				if (shields.Count > 0 )
				{
					UserItemPrefab shieldItem = (UserItemPrefab)(shields[Random.Range(0, shields.Count)]);
					return shieldItem.DBid;
				}
			}
			return 0;
		}
		else
		{
			string[] shieldsIds = GetArrayFromString(shield);
			if (shieldsIds == null || shieldsIds.Length < 1)
			{
				return 0;
			}
			return System.Convert.ToInt32(shieldsIds[0]);
		}
	}

	private string[] GetArrayFromString(string text)
	{
		if (string.IsNullOrEmpty(text)) return null;

		return text.Split(new char[] { ',' });
	}
}
