/*
 * In-battle menu box whose chat button is enabled only outside Photon offline mode. Closing the
 * box un-highlights the exit-to-menu image and, while the current player is alive, calls
 * ShowAdsBanner(false).
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBattleMenuMessageBox : UIMessageBox {
	public Button chatButton;
	
	protected override void Show() {
		base.Show();
		
		chatButton.interactable = !PhotonNetwork.offlineMode;
	}
	
	public void OnChat() {
		@global.gameController.ShowAdsBanner(false);
		
		if (@global.gameController.GetLevelController() != null) {
			@global.gameController.GetLevelController().PlayButtonClickSound();
		}
		// All boxes are hidden before the chat box opens, so chat is the only one left showing.
		@global.messageBoxController.HideAll();
		@global.messageBoxController.ShowChat();
	}
	
	public override void Close() {
		base.Close();
		
		if (@global.gameController.GetLevelController() != null) {
			@global.gameController.GetLevelController().exitToMenuImage.SetHighlighted(false);
			
			if (@global.gameController.GetLevelController().GetCurrentPlayer() != null && !@global.gameController.GetLevelController().GetCurrentPlayer().IsDead()) {
				@global.gameController.ShowAdsBanner(false);
			}
		}
	}
}
