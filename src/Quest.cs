/*
 * Describes one quest set up on a scene object: its award, limit, equipment requirements and the
 * bot groups it fights. Before a battle, Init clears per-run flags on every bot, and IsPlayerReady
 * checks the player's gear and conditions, showing a message and returning false on the first
 * unmet rule. GetTitle and GetDescription build localized text. Finish marks the quest done, pays
 * the award and asks the user to update quests.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Quest : MonoBehaviour
{
	public QUEST_TYPE type = QUEST_TYPE.TRANING;
	public Arena arena;
	public QUEST_IMAGE_TYPE image;
	public GAME_MODE gameMode;

	/// <summary>
	/// These are anti-cheat obscured integers; they convert implicitly to int where they are used,
	/// as in the limit check and AddMoney.
	/// </summary>
	public ObscuredInt level = 1;
	public ObscuredInt award = 0;
	public ObscuredInt limit = 0;

	/// <summary>
	/// Each target is "all", meaning no requirement, or a numeric item id; the weapon may also be
	/// "swords", "axes" or "swords2" for a category. Any other value makes Convert.ToInt32 throw
	/// FormatException.
	/// </summary>
	public string targetWeapon = "all";
	public string targetHelmet = "all";
	public string targetItem = "all";
	public string targetShield = "all";

	public string titleId = string.Empty;
	public string decriptionId = string.Empty;

	public QuestBotGroup[] enemiesGroup;
	
	private ObscuredBool finished = false;
	
	[System.NonSerialized]
	public bool failed = false;
	private int number;
	
	/// <summary>
	/// Clears failed and the removed flag of every bot in all groups, so the same quest object
	/// starts each run with all enemies present.
	/// </summary>
	public void Init()
	{
		failed = false;
		for (int i = 0; i < enemiesGroup.Length; i++)
		{
			for (int j = 0; j < enemiesGroup[i].enemies.Length; j++)
			{
				enemiesGroup[i].enemies[j].removed = false;
			}
		}
	}

	public string GetTitle()
	{
		return LocalizationController.GetText(titleId);
	}
	
	public string GetDescription()
	{
		// Builds three lines: the task text, an equipment line, and a game mode line whose
		// localization key is "GameMode." plus the enum's integer value, e.g. "GameMode.2".
		return string.Format("{0}\n{1}: {2}\n{3}: {4}", GetTaskText(), LocalizationController.GetText("Equipment"), GetEquipment(), LocalizationController.GetText("GameMode"), LocalizationController.GetText(string.Format("GameMode.{0}", (int)gameMode)).ToLower());
	}
	
	/// <summary>
	/// With no requirement the result is the localized "any". Otherwise names are lowercased and
	/// joined with commas in weapon, helmet, item, shield order; the first piece found starts the
	/// string. E.g. weapon "axes" plus shield id 12 gives "&lt;axes text&gt;, &lt;shield name&gt;".
	/// </summary>
	private string GetEquipment()
	{
		string equipment = string.Empty;
		if (targetWeapon == "all" && targetHelmet == "all" && targetItem == "all" && targetShield == "all") return LocalizationController.GetText("Any").ToLower();

		if (targetWeapon == "all")
		{
		}
		else if (targetWeapon == "swords")
		{
			equipment = LocalizationController.GetText("Market.TabSwordsFull").ToLower();
		}
		else if (targetWeapon == "axes")
		{
			equipment = LocalizationController.GetText("Market.TabAxesFull").ToLower();
		}
		else if (targetWeapon == "swords2")
		{
			equipment = LocalizationController.GetText("Market.TabTwoHandedSwords").ToLower();
		}
		else
		{
			int weaponId = System.Convert.ToInt32(targetWeapon);
			Item weapon = global.gameController.GetItemById(weaponId);
			equipment = weapon.GetName().ToLower();
		}

		if (targetHelmet == "all")
		{
		}
		else
		{
			int helmetId = System.Convert.ToInt32(targetHelmet);
			Item helmet = global.gameController.GetItemById(helmetId);
			if (string.IsNullOrEmpty(equipment))
			{
				equipment = helmet.GetName().ToLower();
			}
			else
			{
				equipment = string.Format("{0}, {1}", equipment, helmet.GetName().ToLower());
			}
		}

		if (targetItem == "all")
		{
		}
		else
		{
			int itemId = System.Convert.ToInt32(targetItem);
			Item item = global.gameController.GetItemById(itemId);
			if (string.IsNullOrEmpty(equipment))
			{
				equipment = item.GetName().ToLower();
			}
			else
			{
				equipment = string.Format("{0}, {1}", equipment, item.GetName().ToLower());
			}
		}

		if (targetShield == "all")
		{
		}
		else
		{
			int shieldId = System.Convert.ToInt32(targetShield);
			Item shield = global.gameController.GetItemById(shieldId);
			if (string.IsNullOrEmpty(equipment))
			{
				equipment = shield.GetName().ToLower();
			}
			else
			{
				equipment = string.Format("{0}, {1}", equipment, shield.GetName().ToLower());
			}
		}

		return equipment;
	}
	
	public string GetTaskText()
	{
		string text = LocalizationController.GetText(decriptionId);
		// A limit of zero means the text is used as is; otherwise the limit fills {0}, e.g. limit
		// 3 puts 3 where {0} stands.
		if (limit == 0) return text;
		return string.Format(text, limit);
	}
	
	/// <summary>
	/// Checks run in a fixed order: weapon, helmet, item, shield, then the quest-type rule. The
	/// first failure shows a standard message box and returns false, so each call shows at most one
	/// message.
	/// </summary>
	public bool IsPlayerReady()
	{
		if (targetWeapon == "axes")
		{
			// Each weapon category passes a different three-flag combination to the controller; a
			// true result is refused with the only-one-weapon-type message.
			if (global.gameController.IsUserHaveActiveWeaponWithType(true, false, true))
			{
				global.messageBoxController.ShowStandart(LocalizationController.GetText("MessageBox.Header"),  LocalizationController.GetText("Quest.Error.OnlyOneWeaponType"));
				return false;
			}
		}
		else if (targetWeapon == "swords")
		{
			if (global.gameController.IsUserHaveActiveWeaponWithType(false, true, true))
			{
				global.messageBoxController.ShowStandart(LocalizationController.GetText("MessageBox.Header"),  LocalizationController.GetText("Quest.Error.OnlyOneWeaponType"));
				return false;
			}
		}
		else if (targetWeapon == "swords2")
		{
			if (global.gameController.IsUserHaveActiveWeaponWithType(true, true, false))
			{
				global.messageBoxController.ShowStandart(LocalizationController.GetText("MessageBox.Header"),  LocalizationController.GetText("Quest.Error.OnlyOneWeaponType"));
				return false;
			}
		}
		else if (targetWeapon != "all")
		{
			int weaponId = System.Convert.ToInt32(targetWeapon);
			// A numeric target is refused when IsUserHaveActiveWeaponExclude returns true for that
			// id.
			if (global.gameController.IsUserHaveActiveWeaponExclude(weaponId))
			{
				global.messageBoxController.ShowStandart(LocalizationController.GetText("MessageBox.Header"),  LocalizationController.GetText("Quest.Error.OnlyOneWeapon"));
				return false;
			}
		}

		if (targetHelmet != "all")
		{
			int itemId = System.Convert.ToInt32(targetHelmet);
			Sklad helmet = global.gameController.GetWareItemById(itemId);
			// A required piece must be owned and placed in a slot other than the free-slot marker.
			if (helmet == null || helmet.slot == Utils.INVENTORY_FREE_SLOT)
			{
				global.messageBoxController.ShowStandart(LocalizationController.GetText("MessageBox.Header"),  LocalizationController.GetText("Quest.Error.NeedHelmet"));
				return false;
			}
		}

		if (targetItem != "all")
		{
			int itemId = System.Convert.ToInt32(targetItem);
			Sklad item = global.gameController.GetWareItemById(itemId);
			if (item == null || item.slot == Utils.INVENTORY_FREE_SLOT)
			{
				global.messageBoxController.ShowStandart(LocalizationController.GetText("MessageBox.Header"),  LocalizationController.GetText("Quest.Error.NeedItem"));
				return false;
			}
		}

		if (targetShield != "all")
		{
			int itemId = System.Convert.ToInt32(targetShield);
			Sklad shield = global.gameController.GetWareItemById(itemId);
			if (shield == null || shield.slot == Utils.INVENTORY_FREE_SLOT)
			{
				global.messageBoxController.ShowStandart(LocalizationController.GetText("MessageBox.Header"),  LocalizationController.GetText("Quest.Error.NeedShield"));
				return false;
			}
		}

		if (type == QUEST_TYPE.WITHOUT_SHIELD)
		{
			if (global.gameController.IsUserHaveActiveShield())
			{
				global.messageBoxController.ShowStandart(LocalizationController.GetText("MessageBox.Header"), LocalizationController.GetText("Quest.Error.NoShields"));
				return false;
			}
		}
		else if (type == QUEST_TYPE.MIDNIGHT_WARRIOR)
		{
			System.DateTime date = global.gameController.GetDBUser().GetServerDateTime();
			// Server hours 11 through 21 are refused; e.g. 15:00 fails, while 10:30 and 22:00
			// pass.
			if (date.Hour > 10 && date.Hour < 22) // Можно только с 22:00 до 10:00
			{
				global.messageBoxController.ShowStandart(LocalizationController.GetText("MessageBox.Header"), LocalizationController.GetText("Quest.Error.WrongTime"));
				return false;
			}
		}
		else if (type == QUEST_TYPE.BREAKING_BAD)
		{
			System.Collections.Generic.List<Sklad> inventory = global.gameController.GetUserItemsList();
			for (int i = 0; i < inventory.Count; i++)
			{
				Sklad ware = inventory[i];
				// A ware counts when its active index lies between 1 and the number of active
				// slots and its prefab level exceeds 1; the first such ware ends the check.
				if (ware != null && ware.GetActive() > 0 && ware.GetActive() <= global.gameController.GetUserInventoryActiveSlotsCount() && ware.item.prefab.level > 1)
				{
					Item sword = global.gameController.GetItemById((int)ITEM_ID.FALSHION);
					Item shield = global.gameController.GetItemById((int)ITEM_ID.BLACK_SHIELD);
					Item helmet = global.gameController.GetItemById((int)ITEM_ID.LIGHT_HELMET);

					// The message names the three fixed items, followed by the localized text for
					// the Etc key.
					string msg = string.Format("{0} {1}, {2}, {3} {4}",
						LocalizationController.GetText("Quest.Error.BreakingBad"),
						sword.GetName(), shield.GetName(), helmet.GetName(),
						LocalizationController.GetText("Etc")
					);

					global.messageBoxController.ShowStandart(LocalizationController.GetText("MessageBox.Header"), msg);
					return false;
				}
			}
		}

		return true;
	}
	
	/// <summary>
	/// Sets the flag without paying the award, unlike Finish.
	/// </summary>
	public void SetFinished(bool state)
	{
		finished = state;
	}
	
	public bool IsFinished()
	{
		return finished;
	}
	
	/// <summary>
	/// Sets the flag, adds the award to the user's money, then asks the user object to update its
	/// quests.
	/// </summary>
	public void Finish()
	{
		finished = true;
		User user = global.gameController.GetDBUser();
		user.AddMoney(award);
		user.UpdateQuests();
	}
	
	public void SetNumber(int value)
	{
		number = value;
	}
	
	public int GetNumber()
	{
		return number;
	}
}
