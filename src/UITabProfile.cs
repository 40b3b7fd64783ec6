/*
 * Fills the profile window from the current user when it becomes active: nick, VIP badge, coins,
 * level and experience, character, chest count and the nine inventory cells. OnBecomeActive caches
 * the user in a field that UpdateCoins and UpdateCharacter read, so those work only after the
 * first activation. It asks the game controller to place the user's items into slots before the
 * cells are read. Cell and chest clicks go through OpenChestWithSlot, which chooses between buying
 * a locked slot, opening a chest for an empty slot and showing a stored item.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;

//window with Profile tab
public class UITabProfile : UIBaseTab
{
    public InputField nickName; //user nick
    public Text levelText; //user level
    public Text expText; //user exp
	public Text coinsText; //user coins

	public Text characterText; //character name
	public Text chestText; //chest text with overflow free slot count

	public Button chestButton; //chest open button

	public Sprite inventoryLock; //sprite for locked slot
	public Sprite inventoryEmpty; //sprite for empty slot

    public Image vipImage; //vip image
	public Image[] cells; //inventory slots

	public Text[] cellsExpired; //item expired inventory slots

    User user; //current user

    #region UIBaseTab implementation
    //called when this window first become visible
    public override void OnBecomeActive() 
    {
        @global.gameController.SendScreenMetric("Tab.Profile");

        user = @global.gameController.GetDBUser();
        // Slot placement must happen before UpdateInvenory reads items by slot.
        @global.gameController.FindSlotForUserItems();

        nickName.text = user.GetNickName();

        vipImage.gameObject.SetActive(user.IsVip());

        UpdateCoins();

        int level = (int)@global.gameController.GetUserLevel();
        expText.text = string.Format("{0}: {1}/{2}", LocalizationController.GetText("MainMenu.Exp"), user.GetExpirience(), @global.gameController.GetExpirienceByLevel(level + 1));
        levelText.text = string.Format("{0}: {1}", LocalizationController.GetText("Level"), level);
		UpdateCharacter();
		UpdateInvenory ();
    }

    //called each frame
	void Update()
    {
        CheckBackButton();
    }
    #endregion

    //update user coins text
    public void UpdateCoins()
    {
        int coins = user.GetMoney();
		coinsText.text = string.Format("{0}: {1}", LocalizationController.GetText("Currency.Monets"), coins);
    }

	public void UpdateInvenory()
	{
		// Counts items waiting for a free slot; the chest button is enabled only when there is at
		// least one.
		int items = @global.gameController.GetUserItemsWithFreeSlot ().Count;
		chestButton.interactable = items > 0;
		chestText.text = string.Format ("{0}: {1}", LocalizationController.GetText("Chest.Text"), items);

		FillInventoryCells ();
	}

	public void UpdateCharacter()
	{
		characterText.text = LocalizationController.GetText (string.Format ("Character.{0}", (int)user.GetSkinValue ()));
        // The same skin value is used both as a localization key and as the image selector.
        SetCharacterImage((int)user.GetSkinValue());
	}
		
	public void OnNickChanged()
    {
        // A blank or whitespace-only nick is rejected by restoring the saved one; a valid nick is
        // stored untrimmed.
        if (string.IsNullOrEmpty(nickName.text.Trim()))
        {
            nickName.text = @global.gameController.GetDBUser().GetNickName();
            return;
        }

        @global.gameController.SetNickName (nickName.text);
		@global.gameController.SaveNickName();
    }

	void FillInventoryCells()
	{
		int slotsCount = @global.gameController.GetUserInventoryActiveSlotsCount ();
		// Slots are numbered from 1 while cells are 0-based; active slots show the item image or
		// the empty sprite.
		for(int i=1;i <= slotsCount;i++)
        {
			Sklad wareItem = @global.gameController.GetWareItemBySlot (i);

			if (wareItem != null && wareItem.item != null) {
				cells[i-1].sprite = wareItem.item.prefab.GetImage();

                string expiredText = wareItem.GetDateEndText();
                // A null end-date text becomes empty, so items without an expiry show nothing.
                cellsExpired[i - 1].text = expiredText != null ? expiredText : string.Empty;
			}
            else {
				cells[i-1].sprite = inventoryEmpty;
                cellsExpired[i - 1].text = string.Empty;
            }
		}

		// Cells past the active count, up to the ninth, show the lock sprite; e.g. 6 active slots
		// lock cells 6 to 8.
		if(slotsCount < 9)
        {
			for (int i = slotsCount+1; i <= 9; i++) {
				cells [i-1].sprite = inventoryLock;
                cellsExpired[i - 1].text = string.Empty;
			}
		}
	}

	public void OpenChestWithSlot(int slot)
	{
        int slotsCount = @global.gameController.GetUserInventoryActiveSlotsCount();
        if (slot > 0)
        {
            //Buy prem inventory slot
            if (slot > slotsCount)
            {
                @global.panelController.menu.PlayLockedSound();
                @global.messageBoxController.ShowBuyActiveCell();
                return;
            }

            Item item = @global.gameController.GetUserItemBySlot(slot);
            if (item == null)
            {   
                @global.panelController.menu.PlayOpenChestSound();
                @global.messageBoxController.ShowChest(slot);
            }
            else
            {
                @global.panelController.menu.PlayButtonClickSound();
                @global.messageBoxController.ShowInventoryItem(item);
            }    
        }
        else //Show chest for free slot
        {
            @global.panelController.menu.PlayOpenChestSound();
            @global.messageBoxController.ShowChest(0);
        }
	}

    public void SelectCharacter()
    {
        @global.messageBoxController.ShowSelectCharacter();
    }

}
