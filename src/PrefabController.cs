using UnityEngine;

/// <summary>
/// Keeps this object alive across scene loads.
/// </summary>
public class PrefabController : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        DontDestroyOnLoad(transform.gameObject);
	}
}
