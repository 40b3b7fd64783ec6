/*
 * Moves a chest item into an active inventory slot: a slot preselected in the chest message box
 * wins, otherwise a free slot is looked up, and a full inventory shows a warning.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;

public class UIChestRow : MonoBehaviour {
	public Image image;
	public Text description;
	public Text expiredTime;
	public Item item;
	public ObscuredBool chest = false;

	public void MoveItemToInventory() {
		if(!chest) {
			return;
		}
		
		@global.messageBoxController.HideAll();
		
		UIChestMessageBox mbox = @global.messageBoxController.chest.GetComponent<UIChestMessageBox>();
		// Zero or less means no slot was picked in the chest box.
		if(mbox.slot <= 0) {
			int freeSlot = @global.gameController.GetFreeActiveItemSlotForItem(item);
			if(freeSlot == Utils.INVENTORY_FREE_SLOT) {
				@global.messageBoxController.ShowActiveInventoryFull();
			}
			else {
				SetItemInSlot(freeSlot);
			}
		}
		else {
			SetItemInSlot(mbox.slot);
		}
	}

	/// <summary>
	/// Plays the item's draw sound, assigns the item to the slot and asks the open panel to
	/// refresh.
	/// </summary>
	private void SetItemInSlot(int freeSlot) {
		int id = item.GetId();
		@global.audioController.PlayWeaponDrawingSoundByItemId(id);
		@global.gameController.SetItemSlot(id, freeSlot);
		@global.panelController.SendMessageToCurrentPanel("UpdateInvenory");
	}
}
