/*
 * Shows one inventory item. MoveToChest sets its slot to INVENTORY_FREE_SLOT, closes all boxes,
 * then asks the current panel to run UpdateInvenory.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIInventoryItemMessageBox : UIMessageBox {

	public Image image;
	public Text description;

	public Item item;

	public void MoveToChest() {
        @global.audioController.PlayMoveToChestSound();
        @global.gameController.SetItemSlot(item.GetId(), Utils.INVENTORY_FREE_SLOT);
        @global.messageBoxController.HideAll();
        @global.panelController.SendMessageToCurrentPanel("UpdateInvenory");
	}
}
