/*
 * Confirms the purchase of buyItem after hiding all boxes. It buys only when the player's level
 * and money reach the item's level and price. A money shortfall shows the out-of-money box, and a
 * level shortfall shows one of two out-of-level boxes depending on VIP status.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class UIBuyConfirmationMessageBox : UIMessageBox {
	public Item buyItem;
	
	public void OnBuy() {
		@global.panelController.menu.PlayButtonClickSound();
		@global.messageBoxController.HideAll();
		
		User user = @global.gameController.GetDBUser();
		ObscuredInt playerLevel = @global.gameController.GetUserLevel();
		ObscuredInt playerMoney = user.GetMoney();
		
		UserItemPrefab itemResource = buyItem.prefab;
		
		// Level is checked before money, so a player short on both sees only the level message.
		if ((int)playerLevel >= (int)itemResource.level) {
			if ((int)playerMoney >= (int)itemResource.price) {
				@global.gameController.BuyItem(buyItem);
			} else {
				@global.messageBoxController.ShowOutOfMoney(false, LocalizationController.GetText("DB.Item.Error14"));
			}
		} else {
			if (user.IsVip()) {
				@global.messageBoxController.ShowOutOfLevel();
			} else {
				@global.messageBoxController.ShowOutOfLevelWithVip();
			}
		}
	}
}
