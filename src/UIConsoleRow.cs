/*
 * Exposes two Text fields, description and stack, for one console row.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;

public class UIConsoleRow : MonoBehaviour {
	public Text description;
	public Text stack;
}
