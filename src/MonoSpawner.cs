using UnityEngine;

/// <summary>
/// A spawn point. It is a trigger that remembers the player collider standing on it, so that respawns
/// go to free spawners.
/// </summary>
public class MonoSpawner : MonoBehaviour
{
	private Collider victimCollider = null;

	public Collider GetVictimCollider()
	{
		// A dead player or one that has left no longer holds the spawner.
		if (victimCollider != null)
		{
			MonoPlayer player = victimCollider.GetComponent<MonoPlayer>();
			if (!victimCollider.gameObject.activeInHierarchy || (player != null && player.IsDead()))
			{
				victimCollider = null;
			}
		}

		return victimCollider;
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer == Utils.PLAYER_LAYER)
		{
			victimCollider = other;
		}
	}

	void OnTriggerStay(Collider other)
	{
		if (victimCollider == null && other.gameObject.layer == Utils.PLAYER_LAYER)
		{
			victimCollider = other;
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other == victimCollider)
		{
			victimCollider = null;
		}
	}
}
