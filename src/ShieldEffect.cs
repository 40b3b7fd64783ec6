using UnityEngine;

/// <summary>
/// The glow of a shield that has been hit. Its effect object is shown after a hit and hidden when the
/// shield is enabled again or breaks.
/// </summary>
public class ShieldEffect : MonoBehaviour
{
	public GameObject effect;

	public void Enable(bool state)
	{
		if (effect != null)
		{
			effect.SetActive(state);
		}
	}
}
