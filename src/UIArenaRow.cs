/*
 * Row handler for an arena choice: on click it stores the row's arena as selected and tells three
 * screens to refresh through UpdateArenas messages.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;

public class UIArenaRow : MonoBehaviour {
	public Image image;
	public Text description;
	public RectTransform title;	
	public Arena arena;
	
	public void OnArenaChanged() {
		@global.gameController.SetSelectedArena(arena);
		// DontRequireReceiver lets a target without UpdateArenas ignore the message silently.
		@global.panelController.singleplayer.SendMessage("UpdateArenas", SendMessageOptions.DontRequireReceiver);
		@global.panelController.multiplayer.SendMessage("UpdateArenas", SendMessageOptions.DontRequireReceiver);
		@global.messageBoxController.arena.SendMessage("UpdateArenas", SendMessageOptions.DontRequireReceiver);
	}
}
