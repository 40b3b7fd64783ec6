using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The human's controller on a keyboard and mouse: W/S and A/D (or the arrows) move and turn, the left
/// button or Space attacks, the right button or Left Control blocks, Left Shift runs, E dodges and Tab
/// locks the nearest enemy; as the touch screen's buttons, M opens the battle menu (a dead player's too),
/// K the scoreboard and I the battle inventory. It spawns the user's active items and names the fighter
/// after the profile's current nick. MonoTouchController builds on it.
/// </summary>
public class MonoKeyboardController : MonoPlayerController
{
	protected MonoPlayerCamera playerCamera = null;
	private ObscuredBool disabled = false;
	private MonoPlayer keyboardLookTarget = null;

	public override void Init()
	{
		base.Init();
		GameObject cameraObject = GameObject.FindGameObjectWithTag("PlayerCamera");
		if (cameraObject != null)
		{
			playerCamera = cameraObject.GetComponent<MonoPlayerCamera>();
			if (player != null && player.IsMine())
			{
				playerCamera.target = transform;
			}
		}
	}

	/// <summary>
	/// Spawns the items of the user's active slots on the fighter.
	/// </summary>
	public override void InitItems()
	{
		GameController gameController = @global.gameController;
		for (int slot = 1; slot <= gameController.GetUserInventoryActiveSlotsCount(); slot++)
		{
			Item item = gameController.GetUserItemBySlot(slot);
			if (item != null)
			{
				player.SpawnPlayerItemById(item.GetId());
			}
		}
	}

	public override void SwicthToFirstWeapon(BaseUserItem[] userItems)
	{
		foreach (BaseUserItem item in userItems)
		{
			if (Utils.IsWeapon(item.DBid))
			{
				player.SwitchToWeapon(item.DBid);
				return;
			}
		}
	}

	public override void SwicthToFirstShield(BaseUserItem[] userItems)
	{
		foreach (BaseUserItem item in userItems)
		{
			if (Utils.IsShield(item.DBid))
			{
				player.SwitchToShield(item.DBid);
				return;
			}
		}
	}

	public override string GetName()
	{
		return @global.gameController.GetDBUser().GetName();
	}

	bool IsInputEnabled()
	{
		return !disabled && player != null && player.IsMine() && !player.IsDead()
			&& (@global.messageBoxController == null || !@global.messageBoxController.IsMessageBoxShowed());
	}

	public override void Think()
	{
		if (player != null && player.IsMine() && player.IsDead() && Input.GetKeyDown(KeyCode.M))
		{
			@global.messageBoxController.ShowBattleExitToMenu();
		}

		if (!IsInputEnabled())
		{
			return;
		}

		if (Input.GetKeyDown(KeyCode.Tab))
		{
			SetLookTarget(keyboardLookTarget == null ? FindNearestEnemy() : null);
		}

		if (Input.GetKeyDown(KeyCode.M))
		{
			levelController.PlayButtonClickSound();
			@global.messageBoxController.ShowBattleExitToMenu();
		}
		else if (Input.GetKeyDown(KeyCode.K))
		{
			levelController.PlayButtonClickSound();
			levelController.ShowRoundStats();
		}
		else if (Input.GetKeyDown(KeyCode.I))
		{
			levelController.PlayInventoryOpenSound();
			@global.messageBoxController.ShowBattleInventory();
		}
	}

	MonoPlayer FindNearestEnemy()
	{
		MonoPlayer nearest = null;
		float best = float.MaxValue;
		foreach (MonoPlayer other in (MonoPlayer[])FindObjectsOfType(typeof(MonoPlayer)))
		{
			if (other == player || other.IsDead() || player.IsTeammate(other))
			{
				continue;
			}

			float d = Vector3.Distance(other.transform.position, transform.position);
			if (d < best)
			{
				best = d;
				nearest = other;
			}
		}

		return nearest;
	}

	/// <summary>The axis of the keys of its positive and negative ends: 1, -1, or 0 with neither or both.</summary>
	float Axis(KeyCode positive, KeyCode positiveArrow, KeyCode negative, KeyCode negativeArrow)
	{
		if (!IsInputEnabled())
		{
			return 0;
		}

		float value = 0;
		if (Input.GetKey(positive) || Input.GetKey(positiveArrow))
		{
			value += 1;
		}

		if (Input.GetKey(negative) || Input.GetKey(negativeArrow))
		{
			value -= 1;
		}

		return value;
	}

	public override float GetVerticalAxis()
	{
		return Axis(KeyCode.W, KeyCode.UpArrow, KeyCode.S, KeyCode.DownArrow);
	}

	public override float GetHorizontalAxis()
	{
		return Axis(KeyCode.D, KeyCode.RightArrow, KeyCode.A, KeyCode.LeftArrow);
	}

	public override Vector3 GetMoveDirectory()
	{
		float vertical = GetVerticalAxis();
		float horizontal = GetHorizontalAxis();
		if (vertical == 0 && horizontal == 0)
		{
			return Vector3.zero;
		}

		Vector3 forward = playerCamera != null ? playerCamera.GetLookDir() : transform.forward;
		forward.y = 0;
		Vector3 right = new Vector3(forward.z, 0, -forward.x);
		return horizontal * right + vertical * forward;
	}

	public override bool IsAttackButtonPressed()
	{
		return IsInputEnabled() && (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Space));
	}

	public override bool IsBlockButtonPressedDown()
	{
		return IsInputEnabled() && (Input.GetMouseButton(1) || Input.GetKey(KeyCode.LeftControl));
	}

	public override bool IsDodgeButtonPressed()
	{
		return IsInputEnabled() && Input.GetKeyDown(KeyCode.E);
	}

	public override bool IsRunButtonPressed()
	{
		return IsInputEnabled() && Input.GetKey(KeyCode.LeftShift);
	}

	public override void SetLookTarget(MonoPlayer target)
	{
		keyboardLookTarget = target;
	}

	public override MonoPlayer GetLookTarget()
	{
		return keyboardLookTarget;
	}

	public override void ClearDataFrom(MonoPlayer target)
	{
		if (keyboardLookTarget == target)
		{
			keyboardLookTarget = null;
		}
	}

	public override void Death()
	{
		keyboardLookTarget = null;
	}

	public override void Disable(ObscuredBool state)
	{
		disabled = state;
	}
}
