using UnityEngine;

/// <summary>
/// Body part.
/// </summary>
public class BodyPart : MonoBehaviour
{
	// body part collider
	private Collider myCollider;
	// main collider hit
	public Collider targetMainColliderHit = null;
	// collider hit, body part collider in that case
	public Collider targetColliderHit = null;

	private MonoPlayer player;

	/// <summary>
	/// Init the specified layer.
	/// </summary>
	/// <param name="layer">Layer.</param>
	public void Init(int layer)
	{
		targetColliderHit = null;
		targetMainColliderHit = null;

		myCollider = gameObject.GetComponent<Collider>();
		gameObject.layer = layer;
		// Own body parts ignore the owner's CharacterController so a swing never registers against
		// the attacker.
		player = transform.root.GetComponent<MonoPlayer>();
		if (player != null)
			Physics.IgnoreCollision(myCollider, player.GetCharacterController(), true);
	}

	void FixedUpdate()
	{
		// Hit targets are tracked only on the owning client.
		if (!player || !player.IsMine())
			return;

		// Between hit events both targets are cleared so the next swing starts with none.
		if (!player.IsHitEventRunning())
		{
			targetColliderHit = null;
			targetMainColliderHit = null;
		}
	}

	void OnTriggerEnter(Collider other)
	{
		TriggerCollisionWithCollider(other);
	}

	void OnTriggerStay(Collider other)
	{
		TriggerCollisionWithCollider(other);
	}

	void TriggerCollisionWithCollider(Collider other)
	{
		int otherLayer = other.gameObject.layer;
		// we are hitting ourselves or it is a dead hit
		if (player == null || !player.IsHitEventRunning() || player.IsDead() || !player.IsMine() || player.IsOnRagdoll() || other.transform == player.transform || other.transform.root == player.transform)
			return;

		// Within one hit event only the first collider of each kind is kept; later contacts are
		// ignored until a clear.
		if (otherLayer == Utils.PLAYER_LAYER || otherLayer == Utils.BODY_PART_LAYER)
		{
			if (otherLayer == Utils.PLAYER_LAYER && targetMainColliderHit == null)
			{
				targetMainColliderHit = other;
			}

			if (otherLayer == Utils.BODY_PART_LAYER)
			{
				if (targetColliderHit == null)
				{
					targetColliderHit = other;
				}

				Transform otherRoot = other.transform.root;
				// A body part also counts as the main target when its root sits on the player
				// layer.
				if (otherRoot.gameObject.layer == Utils.PLAYER_LAYER && targetMainColliderHit == null)
				{
					targetMainColliderHit = other;
				}
			}
		}
		else if (otherLayer == Utils.BREAKABLE_OBJECT_LAYER)
		{
			// Sent on every enter and stay callback during a hit event, so a breakable object can
			// get TakeDamage on many physics steps of one swing.
			other.gameObject.SendMessage("TakeDamage", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Gets the collider of an enemy that the body part just hit
	/// </summary>
	/// <returns>The target collider hit.</returns>
	public Collider GetTargetColliderHit()
	{
		return targetColliderHit;
	}

	/// <summary>
	/// Gets the collider of an enemy player that the body part just hit
	/// </summary>
	/// <returns>The target main collider hit.</returns>
	public Collider GetTargetMainColliderHit()
	{
		return targetMainColliderHit;
	}

	/// <summary>
	/// Gets the collider.
	/// </summary>
	/// <returns>The collider belonging to that body part</returns>
	public Collider GetCollider()
	{
		return myCollider;
	}

	/// <summary>
	/// Clear body part target hit.
	/// </summary>
	public void Clear()
	{
		targetColliderHit = null;
		targetMainColliderHit = null;
	}

	/// <summary>
	/// Clears the target main collider.
	/// </summary>
	public void ClearTargetMainCollider()
	{
		targetMainColliderHit = null;
	}

	/// <summary>
	/// Clears the target collider.
	/// </summary>
	public void ClearTargetCollider()
	{
		targetColliderHit = null;
	}
}
