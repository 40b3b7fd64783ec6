using UnityEngine;

/// <summary>
/// The script on the "PlayerCamera" camera: it follows the local player from behind and above, and turns
/// with the player.
/// </summary>
public class MonoPlayerCamera : MonoBehaviour
{
	public float distance = 4f;
	public float height = 2.5f;

	[System.NonSerialized]
	public Transform target = null;

	/// <summary>
	/// The camera's horizontal forward.
	/// </summary>
	public Vector3 GetLookDir()
	{
		Vector3 dir = transform.forward;
		dir.y = 0;
		return dir.normalized;
	}

	void LateUpdate()
	{
		if (target == null)
		{
			return;
		}

		Vector3 back = target.forward;
		back.y = 0;
		transform.position = target.position - back.normalized * distance + Vector3.up * height;
		transform.LookAt(target.position + Vector3.up);
	}
}
