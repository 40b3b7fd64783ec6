using UnityEngine;
using System.Text.RegularExpressions;

/// <summary>
/// Game constants (layers, directions, keys, AI distances, stamina, inventory slots) and small helpers.
/// Item ids are grouped by range: one-handed swords 1-49, axes 50-99, two-handed weapons 100-149,
/// shields 150-199, helmets 200-299, potions 300-349 and other items up to 499, purchases 500-504,
/// archery from 1000.
/// </summary>
public static class Utils
{
	public const int DEFAULT_LAYER = 0;
	public const int DEFAULT_IGNORE_RAYCAST = 2;
	public const int PLAYER_LAYER = 8;
	public const int BODY_PART_LAYER = 9;
	public const int SHIELD_LAYER = 10;
	public const int BREAKABLE_OBJECT_LAYER = 11;
	// Sight is blocked only by the level: fighters, their parts and shields are seen through.
	public const int SIGHT_IGNORE_LAYERS = (1 << DEFAULT_IGNORE_RAYCAST) | (1 << PLAYER_LAYER) | (1 << BODY_PART_LAYER) | (1 << SHIELD_LAYER);
	public const int WEAPON_HIT_IGNORE_LAYERS = 1 << DEFAULT_IGNORE_RAYCAST;

	// 0 means no direction and no key.
	public const int DIR_FORWARD = 1;
	public const int DIR_BACKWARD = 2;
	public const int DIR_LEFT = 3;
	public const int DIR_RIGHT = 4;
	public const int KEY_ATTACK = 1;
	public const int KEY_LEFT = 2;
	public const int KEY_RIGHT = 3;

	public const float AI_DISTANCE_CLOSE = 1.5f;
	public const float AI_DISTANCE_NEAR = 2.5f;
	public const float AI_DISTANCE_FAR = 4f;
	public const float AI_DISTANCE_OFFSET = 0.3f;
	public const float AI_STRAFE_DISTANCE_MIN = 2f;
	public const float AI_STRAFE_DISTANCE_MAX = 5f;
	public const float AI_TARGET_LOOK_RANGE = 30f;
	public const float AI_DANGER_HEIGHT = 2f;
	public const float NEAR_POSITION_RANGE = 0.5f;

	public const int ONE_HANDED_WEAPON_STAMINA_SPEND = 10;
	public const int TWO_HANDED_WEAPON_STAMINA_SPEND = 20;
	public const int DODGE_STAMINA_SPEND = 15;
	public const float MAX_FORWARD_SPEED = 5f;
	public const int KILLER_HEALTH_REGENERATION_VALUE = 20;
	public const int VAMPIRE_HEALTH_BONUS_VALUE = 5;
	public const int STATE_ALIVE = 1;
	public const int STATE_DEAD = 2;

	// Slot 0 is an item not placed yet; active slots are 1 to the active slot count (9 cells at most).
	public const int INVENTORY_NOT_OBTAIN_SLOT = 0;
	public const int INVENTORY_FREE_SLOT = 100;
	public const int INVENTORY_MAX_ACTIVE_SLOTS = 3;

	public const int DEFAULT_BANNER_RATE = 3;
	public const int FAKE_ROOM_BOT_COUNT = 4;
	public const int MAX_BLOOD_POOL = 10;
	public const int MAX_BUY_LOG = 10;
	public const int MAX_REAL_BUY_LOG = 10;
	public const int MAX_REAL_BUY_FAILED_LOG = 10;
	public const float DEFAULT_MOUSE_SENSITIVE = 5f;
	public const float MENU_HEADER_BUTTON_HEIGHT = 40f;
	public const string NO_LANG_REPLACE = "NoLangReplace";
	public const string UNKNOWN_LOCALIZATION_TEXT = "???";

	public const string STORE_URL = "http://play.google.com/store/apps/details?id=com.example.mobilegame";
	public const string VK_URL = "http://social.example/group";
	public const string FACEBOOK_URL = "http://social.example/facebook";
	public const string SUPPORT_MAIL = "support@example.com";

	// Off-map parking places: bots before their first respawn, hidden coins.
	public static readonly Vector3 botSpawnPosition = new Vector3(0, -1000, 0);
	public static readonly Vector3 moneySpawnPosition = new Vector3(0, -2000, 0);

	public static bool IsOneHandedSword(int dbId)
	{
		return dbId >= 1 && dbId < 50;
	}

	public static bool IsAxe(int dbId)
	{
		return dbId >= 50 && dbId < 100;
	}

	public static bool IsTwoHandedWeapon(int dbId)
	{
		return dbId >= 100 && dbId < 150;
	}

	public static bool IsWeapon(int dbId)
	{
		return (dbId >= 1 && dbId < 150) || (dbId >= 1000 && dbId < 1100);
	}

	public static bool IsShield(int dbId)
	{
		return dbId >= 150 && dbId < 200;
	}

	public static bool IsHelmet(int dbId)
	{
		return dbId >= 200 && dbId < 300;
	}

	public static bool IsPotion(int dbId)
	{
		return dbId >= 300 && dbId < 350;
	}

	public static bool IsItem(int dbId)
	{
		return dbId >= 300 && dbId < 500;
	}

	public static EMAIL_VALIDATION_STATE IsValidEmail(string email)
	{
		if (string.IsNullOrEmpty(email) || email.Trim().Length == 0)
		{
			return EMAIL_VALIDATION_STATE.EMPTY;
		}

		return Regex.IsMatch(email.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s\.]+$") ? EMAIL_VALIDATION_STATE.VALID : EMAIL_VALIDATION_STATE.INVALID;
	}

	public static void LoadSound(string resourcePath, out AudioClip clip)
	{
		clip = Resources.Load<AudioClip>(resourcePath);
	}

	public static void LogOut(string message)
	{
		Debug.Log(message);
	}

	/// <summary>The store page; from the settings tab it says so in its referrer.</summary>
	public static void OpenRateUs(bool fromSettings)
	{
		Application.OpenURL(STORE_URL + "&referrer=" + (fromSettings ? "settings" : "menu"));
	}

	public static void OpenVk(bool fromSettings)
	{
		Application.OpenURL(VK_URL + "?ref=" + (fromSettings ? "settings" : "menu"));
	}

	public static void OpenFacebookPage(bool fromSettings)
	{
		Application.OpenURL(FACEBOOK_URL + "?ref=" + (fromSettings ? "settings" : "menu"));
	}

	public static void SendEmail()
	{
		Application.OpenURL("mailto:" + SUPPORT_MAIL);
	}

	/// <summary>Scrolls an IMGUI scroll view with a finger drag.</summary>
	public static Vector2 ScrollUpdate(Vector2 scrollPos)
	{
		if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved)
		{
			scrollPos.y += Input.GetTouch(0).deltaPosition.y;
		}

		return scrollPos;
	}

	public static float Distance2D(Vector3 a, Vector3 b)
	{
		a.y = 0;
		b.y = 0;
		return Vector3.Distance(a, b);
	}

	/// <summary>Rotates a vector about the Y axis.</summary>
	public static Vector3 RotateVector2D(Vector3 v, float degrees)
	{
		return Quaternion.AngleAxis(degrees, Vector3.up) * v;
	}

	/// <summary>Whether target lies within cone degrees of forward, seen from origin.</summary>
	public static bool FInViewCone(Vector3 origin, Vector3 forward, Vector3 target, float cone)
	{
		Vector3 dir = target - origin;
		dir.y = 0;
		forward.y = 0;
		return Vector3.Angle(forward, dir) <= cone;
	}
}
