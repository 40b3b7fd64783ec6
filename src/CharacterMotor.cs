using UnityEngine;

/// <summary>
/// Moves the fighter's CharacterController: the controller sets inputMoveDirection each frame, the motor
/// turns it into a velocity at the skin's speed, adds gravity and keeps grounded up to date.
/// </summary>
public class CharacterMotor : MonoBehaviour
{
	public float maxForwardSpeed = Utils.MAX_FORWARD_SPEED;
	public float maxSidewaysSpeed = 4f;
	public float maxBackwardsSpeed = 3f;
	public float runMultiplier = 1.5f;
	public float gravity = 20f;
	public float maxFallSpeed = 20f;

	[System.NonSerialized]
	public Vector3 inputMoveDirection = Vector3.zero;
	[System.NonSerialized]
	public bool inputRun = false;
	[System.NonSerialized]
	public bool grounded = true;
	[System.NonSerialized]
	public Vector3 velocity = Vector3.zero;

	private CharacterController controller;

	void Awake()
	{
		controller = GetComponent<CharacterController>();
	}

	/// <summary>
	/// The forward speed of this fighter: the base speed plus the skin's bonus.
	/// </summary>
	public float GetMaxForwardSpeed()
	{
		Character character = GetComponent<Character>();
		float bonus = (character != null && @global.gameController != null) ? (float)@global.gameController.GetSpeedBonusForSkin(character.GetSkin()) : 0f;
		return maxForwardSpeed + bonus;
	}

	/// <summary>
	/// The speed along a local direction: forward, sideways and backward speeds blend by the angle.
	/// </summary>
	float MaxSpeedInDirection(Vector3 localDir)
	{
		if (localDir == Vector3.zero)
		{
			return 0;
		}

		float z = maxBackwardsSpeed;
		if (localDir.z > 0)
		{
			z = GetMaxForwardSpeed();
			if (inputRun)
			{
				z *= runMultiplier;
			}
		}

		Vector3 scaled = new Vector3(localDir.x / maxSidewaysSpeed, 0, localDir.z / z).normalized;
		return new Vector3(scaled.x * maxSidewaysSpeed, 0, scaled.z * z).magnitude;
	}

	void FixedUpdate()
	{
		if (controller == null || !controller.enabled)
		{
			return;
		}

		Vector3 dir = inputMoveDirection;
		dir.y = 0;
		if (dir.magnitude > 1)
		{
			dir.Normalize();
		}

		Vector3 horizontal = dir * MaxSpeedInDirection(transform.InverseTransformPoint(transform.position + dir));
		float fall = grounded ? -1f : Mathf.Max(velocity.y - gravity * Time.deltaTime, -maxFallSpeed);
		velocity = new Vector3(horizontal.x, fall, horizontal.z);
		CollisionFlags flags = controller.Move(velocity * Time.deltaTime);
		grounded = (flags & CollisionFlags.Below) != 0;
		if (grounded)
		{
			velocity.y = 0;
		}
	}
}
