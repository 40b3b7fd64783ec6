using UnityEngine;

/// <summary>
/// The arena's table of weapon effects: the prefab spawned for one effect type.
/// </summary>
public class WeaponEffectsPrefabs : MonoBehaviour
{
	public WEAPON_EFFECT_TYPE type;
	public Transform prefab;
}
