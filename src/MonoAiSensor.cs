using UnityEngine;

/// <summary>
/// A bot's trigger on one side (forward, back, left or right). It reports whether anything other than
/// its own fighter overlaps it, before the bot strafes, dodges or steps back.
/// </summary>
public class MonoAiSensor : MonoBehaviour
{
	public CHARACTER_SENSOR type;

	private int collisions = 0;
	private Collider sensorCollider = null;

	public void Init()
	{
		collisions = 0;
		sensorCollider = GetComponent<Collider>();
		if (sensorCollider != null)
		{
			sensorCollider.isTrigger = true;
		}
	}

	public CHARACTER_SENSOR GetSensorType()
	{
		return type;
	}

	public bool IsHaveCollisions()
	{
		return collisions > 0;
	}

	void OnDisable()
	{
		collisions = 0;
	}

	bool IsOther(Collider other)
	{
		return other.transform.root != transform.root && !other.isTrigger;
	}

	void OnTriggerEnter(Collider other)
	{
		if (IsOther(other))
		{
			collisions++;
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (IsOther(other) && collisions > 0)
		{
			collisions--;
		}
	}
}
