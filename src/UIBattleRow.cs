/*
 * Battle list row holding display texts and a battle hash; clicking sends that hash to the
 * multiplayer panel's SelectBattle handler.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;

public class UIBattleRow : MonoBehaviour {
	public Text version;
	public Text battleName;
	public Text arena;
	public Text players;
	public Text level;
	public Text gamemode;
	public Image background;
	/// <summary>
	/// Stays -1 until the list sets it.
	/// </summary>
	public int battleHash = -1;
	
	public void OnBattleSelect() {
		@global.panelController.multiplayer.SendMessage("SelectBattle", battleHash, SendMessageOptions.DontRequireReceiver);
	}
}
