/*
 * Shows the player's active inventory slots during a battle. Each filled slot's icon is tinted
 * white if the current player may select that item and red if not. Markers light the slots holding
 * the current shield or weapon. Choosing a slot switches the player to it and closes the box. The
 * game controller numbers slots from 1, while the image and marker arrays are indexed from 0.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;

public class UIBattleInventoryMessageBox : UIMessageBox {
	public Image[] images;
	public Image[] selected;
	
	protected override void Show() {
		// Markers are cleared before the player check, so none stay lit when there is no current
		// player.
		DisableSelected();
		
		int userCount = @global.gameController.GetUserInventoryActiveSlotsCount();
		MonoPlayer player = @global.gameController.GetLevelController().GetCurrentPlayer();
		if (player == null) {
			return;
		}
		
		for (int i = 1; i <= userCount; i++) {
			int index = i - 1;
			
			Sklad sklad = @global.gameController.GetWareItemBySlot(i);
			if (sklad != null && sklad.item != null) {
				int itemId = sklad.GetItemId();
				
				// Slots beyond the images array are skipped, so items past the last image are not
				// drawn.
				if (index < images.Length) {
					images[index].sprite = sklad.item.prefab.GetImage();
					images[index].color = player.IsCanSelectItemWithId(itemId) ? Color.white : Color.red;
				}
			}
		}
		
		UpdateSelected();
	}
	
	public void SelectItem(int index) {
		Item item = @global.gameController.GetUserItemBySlot(index);
		
		if (item != null) {
			MonoPlayer player = @global.gameController.GetLevelController().GetCurrentPlayer();
			UserItemPrefab resource = @global.gameController.GetUserItemDataById(item.GetId());
			
			if (resource != null) {
				@global.audioController.PlayWeaponDrawingSoundByItemId(item.GetId());
				
				if (player.IsCanSelectItemWithId(item.GetId())) {
					// A positive shield value equips the item as a shield. Otherwise only items
					// that are not auto-activated are equipped as weapons. An auto-activated item
					// leaves the box open, although the drawing sound has already played.
					if ((int)(resource.shieldValue) > 0) {
						player.SwitchToShieldSlot(index);
						UpdateSelected();
						Close();
					} else if (!resource.autoActivated) {
						player.SwitchToWeaponSlot(index);
						UpdateSelected();
						Close();
					}
				}
			}
		}
	}
	
	private void UpdateSelected() {
		DisableSelected();
		
		int userCount = @global.gameController.GetUserInventoryActiveSlotsCount();
		MonoPlayer player = @global.gameController.GetLevelController().GetCurrentPlayer();
		if (player == null) {
			return;
		}
		
		int currentShieldId = player.GetCurrentShieldId();
		int currentWeaponId = player.GetCurrentWeaponId();
		
		for (int i = 1; i <= userCount; i++) {
			int index = i - 1;
			Sklad sklad = @global.gameController.GetWareItemBySlot(i);
			if (sklad != null && sklad.item != null) {
				int itemId = sklad.GetItemId();
				
				if (itemId == currentShieldId || itemId == currentWeaponId) {
					selected[index].gameObject.SetActive(true);
				}
			}
		}
	}
	
	private void DisableSelected() {
		for (int i = 0; i < selected.Length; i++) {
			selected[i].gameObject.SetActive(false);
		}
	}
	
	public override void OnButonClose() {
		if (@global.gameController.GetLevelController() != null) {
			@global.gameController.GetLevelController().PlayInventoryCloseSound();
		}
		Close();
	}
}
