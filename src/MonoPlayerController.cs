using UnityEngine;

/// <summary>
/// The brain of a fighter, polled by MonoPlayer once a frame: bots (MonoAiController) and humans
/// (MonoKeyboardController, MonoTouchController) answer the same queries. The defaults suit a fighter
/// that does nothing. Each button or axis query may consume the input it reports.
/// </summary>
public abstract class MonoPlayerController : MonoBehaviour
{
	protected MonoPlayer player = null;
	protected LevelController levelController = null;

	public virtual void Init()
	{
		player = GetComponent<MonoPlayer>();
		levelController = @global.gameController.GetLevelController();
	}

	public virtual void InitItems()
	{
	}

	public virtual void SwicthToFirstWeapon(BaseUserItem[] userItems)
	{
	}

	public virtual void SwicthToFirstShield(BaseUserItem[] userItems)
	{
	}

	public virtual void Think()
	{
	}

	public virtual string GetName()
	{
		return string.Empty;
	}

	public virtual Vector3 GetMoveDirectory()
	{
		return Vector3.zero;
	}

	public virtual float GetMoveAxisDir()
	{
		return 0;
	}

	public virtual bool IsDodgeButtonPressed()
	{
		return false;
	}

	public virtual float GetVerticalAxis()
	{
		return 0;
	}

	public virtual float GetHorizontalAxis()
	{
		return 0;
	}

	public virtual float GetTurnValue()
	{
		return 0;
	}

	public virtual bool IsAI()
	{
		return false;
	}

	public virtual bool IsUseCharacterMotor()
	{
		return true;
	}

	public virtual float GetMoveSpeed()
	{
		return 0;
	}

	public virtual void Death()
	{
	}

	public virtual bool IsSingle()
	{
		return false;
	}

	public virtual void PlayingComboEvent()
	{
	}

	public virtual bool IsAttackButtonPressed()
	{
		return false;
	}

	public virtual bool IsBlockButtonPressedDown()
	{
		return false;
	}

	public virtual bool IsRunButtonPressed()
	{
		return false;
	}

	public virtual bool IsAgentEnabled()
	{
		return false;
	}

	public virtual void TakeDamageAlert(Vector3 vecHitDir)
	{
	}

	public virtual void ClearDataFrom(MonoPlayer target)
	{
	}

	public virtual void RespawnToPosition(Vector3 spawnPosition)
	{
	}

	public virtual void EnableAi(bool state)
	{
	}

	public virtual void Disable(CodeStage.AntiCheat.ObscuredTypes.ObscuredBool state)
	{
	}

	public virtual void SetLookTarget(MonoPlayer target)
	{
	}

	public virtual MonoPlayer GetLookTarget()
	{
		return null;
	}
}
