using UnityEngine;

/// <summary>
/// A visual effect attached to a weapon (the poison glow); shown while the weapon is out.
/// </summary>
public class WeaponEffect : MonoBehaviour
{
	public void Enable(bool state)
	{
		gameObject.SetActive(state);
	}
}
