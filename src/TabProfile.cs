/*
 * Draws the profile window: a row of active inventory slots, a row of spare items, and a character
 * browser with select and buy buttons. OnBecomeActive turns the saved skin into a SelectCharacter,
 * falls back to type 0 when that character is missing, locked or unowned, caches the cell prices
 * and queues item icons for loading. PersonalDataWindowGUI runs on every GUI pass: it clears the
 * tooltip fields, then sets them again from whatever the mouse is over during the Repaint event.
 * DrawGUI and TooltipGUI read those fields to show a tooltip window. Slot moves, purchases and
 * character selection are handed to gameController, mainMenu and user.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class TabProfile : BaseTab
{
    /// <summary>
    /// Inventory and buy cells are drawn as square 85 by 85 buttons.
    /// </summary>
    private const int cellWidth = 85;
    private const int cellHeight = 85;
    /// <summary>
    /// tooltipHeight also sets the height of several message boxes opened from this tab.
    /// </summary>
    private const int tooltipWidth = 280;
    private const int tooltipHeight = 220;

    public Texture2D arrowLeft;
    public Texture2D arrowRight;
    public Texture2D ok;

    public GUISkin cellSkin;
    public GUISkin cellAddSkin;
    public GUISkin tooltipSkin;

    private int personalDataWindowId = 9002;

    /// <summary>
    /// Every SelectCharacter collected once in Init; GetCharacterByType searches only this array.
    /// </summary>
    private SelectCharacter[] characters;
    /// <summary>
    /// selectedCharacter is the character the player has chosen, while currentCharacter is the one
    /// being browsed with the arrows; they differ until Select succeeds or the tab is reopened.
    /// </summary>
    private SelectCharacter selectedCharacter;

    private SelectCharacter currentCharacter;
    /// <summary>
    /// A price keeps its last value, which is 0 before the first fetch, when the controller returns
    /// no buy-cell item.
    /// </summary>
    private int buyCellPrice;
    private int buyActiveCellPrice;
    /// <summary>
    /// Set during Repaint while the mouse is over the character image, and cleared before each
    /// hover test.
    /// </summary>
    private bool showSkinTooltip;
    /// <summary>
    /// Type number of the browsed character; the arrow buttons keep it between 0 and
    /// GetMaxCharacters() - 1, and Select sends it to user as text.
    /// </summary>
    private ObscuredInt currentSkin = 0;

    private Vector2 scrollPos;
    private Vector2 spareScrollPos;
    /// <summary>
    /// Hovered item for the tooltip; activeItemTooltip records whether it came from the active row,
    /// and that picks the hint text.
    /// </summary>
    private Item itemTooltip;
    private bool activeItemTooltip;
    /// <summary>
    /// 0 means no buy-cell hover, 1 the active-row buy cell and 2 the spare-row buy cell, as set by
    /// DrawBuyCell.
    /// </summary>
    private int addNewCellTooltip;

    /// <summary>
    /// Maps a character type number to its shop Item; paid characters are looked up here to find
    /// their price and whether they are owned.
    /// </summary>
    private Hashtable characterToItem = new Hashtable();

    /// <summary>
    /// Centred horizontally, because 140 is half of tooltipWidth: on a 1024-pixel screen x is 512 -
    /// 140 = 372. Screen.width is read only once, when the field is initialised.
    /// </summary>
    private Rect tooltipWindowRect = new Rect(Screen.width / 2 - 140, 0, tooltipWidth, tooltipHeight);
    private Rect skinTooltipWindowRect = new Rect(250, 300, tooltipWidth, tooltipHeight);

    public TabProfile()
    {
    }

    protected override void Init()
    {
        base.Init();

        // Unity's FindObjectsOfType returns only the loaded, active objects, so characters created
        // later are not added.
        characters = FindObjectsOfType(typeof(SelectCharacter)) as SelectCharacter[];
    }

    public override void OnBecomeActive()
    {
        base.OnBecomeActive();
        gameController.SendScreenMetric("Tab.Profile");

        characterToItem.Clear();
        gameController.FindSlotForUserItems();

        // If no SelectCharacter has the saved skin type, type 0 is used instead.
        ObscuredInt skin = user.GetSkinValue();
        selectedCharacter = GetCharacterByType((int)skin);
        if (selectedCharacter == null)
        {
            skin = 0;
            selectedCharacter = GetCharacterByType((int)skin);
        }

        currentSkin = skin;
        currentCharacter = selectedCharacter;

        Item item = null;
        if (characterToItem.ContainsKey((int)currentCharacter.type))
        {
            item = (Item)characterToItem[(int)currentCharacter.type];
        }
        // Resets to the default character if the player's level is too low, or if a paid character
        // is not owned. A paid character with no mapped item counts as not owned.
        if (gameController.GetUserLevel() < gameController.GetLevelForSkin(currentCharacter.type) ||
             (currentCharacter.IsPaid() && (item == null || gameController.GetWareItemById(item.GetId()) == null)))
        {
            ResetSkin();
        }

        // Each price is read only when its shop item exists.
        Item buyCellItem = gameController.GetBuyCellItem();
        if (buyCellItem != null)
        {
            buyCellPrice = buyCellItem.GetPrice();
        }

        buyCellItem = gameController.GetBuyActiveCellItem();
        if (buyCellItem != null)
        {
            buyActiveCellPrice = buyCellItem.GetPrice();
        }

        // Queues the icon of every owned item; until GetItemIcon returns a texture, a cell shows
        // loadingItemIcon.
        List<Sklad> items = gameController.GetUserItemsList();
        for (int i = 0; i < items.Count; i++)
        {
            mainMenu.AddItemForLoadingImage(items[i].item);
        }
    }

    /// <summary>
    /// Resets browsing and selection to character type 0 in this tab only; nothing is sent to user,
    /// so the saved skin is not changed.
    /// </summary>
    private void ResetSkin()
    {
        ObscuredInt skin = 0;
        selectedCharacter = GetCharacterByType((int)skin);

        currentSkin = skin;
        currentCharacter = selectedCharacter;
    }

    public override void DrawGUI()
    {
        // A blocked user sees neither the profile window nor any tooltip.
        if (user.IsBlocked())
        {
            return;
        }

        windowRect = GUI.Window(personalDataWindowId, windowRect, PersonalDataWindowGUI, LocalizationController.GetText("Profile.PersonalData.Header"));

        // The else-if chain opens at most one tooltip window per call, and all of them use window
        // id 9099. An item hover wins over a buy-cell hover, which wins over the skin hover.
        if (itemTooltip != null)
        {
            GUI.skin = tooltipSkin;
            tooltipWindowRect = GUI.Window(9099, tooltipWindowRect, TooltipGUI, itemTooltip.GetName());
            // The skin is restored so later GUI code draws with the default look.
            GUI.skin = mainMenu.defaultSkin;
        }
        else if (addNewCellTooltip > 0)
        {
            GUI.skin = tooltipSkin;
            tooltipWindowRect = GUI.Window(9099, tooltipWindowRect, TooltipGUI, string.Empty);
            GUI.skin = mainMenu.defaultSkin;
        }
        else if (showSkinTooltip)
        {
            GUI.skin = tooltipSkin;
            skinTooltipWindowRect = GUI.Window(9099, skinTooltipWindowRect, TooltipGUI, string.Empty);
            GUI.skin = mainMenu.defaultSkin;
        }
    }

    private void TooltipGUI(int windowID)
    {
        // Shows the stats of the browsed character, not the selected one, because it reads
        // currentSkin.
        if (showSkinTooltip)
        {
            GUILayout.BeginVertical();
            GUILayout.Label(string.Format("{0}: {1}", LocalizationController.GetText("Profile.PersonalData.Health"), gameController.GetStartHealthForSkin((CHARACTER)(int)currentSkin)));
            // Speed is shown as (MAX_FORWARD_SPEED + skin bonus) times 10, and the int cast drops
            // the fraction: a sum of 7.25 shows as 72.
            GUILayout.Label(string.Format("{0}: {1}", LocalizationController.GetText("Item.Abs.su"), (int)((Utils.MAX_FORWARD_SPEED + (float)gameController.GetSpeedBonusForSkin((CHARACTER)(int)currentSkin)) * 10f)));
            GUILayout.Label(string.Format("{0}: {1}", LocalizationController.GetText("Defense"), gameController.GetStartDefenseForSkin((CHARACTER)(int)currentSkin)));
            GUILayout.Label(string.Format("{0}: {1}", LocalizationController.GetText("Level"), gameController.GetLevelForSkin((CHARACTER)(int)currentSkin)));
            GUILayout.EndVertical();
        }
        else if (itemTooltip != null)
        {
            GUILayout.BeginVertical();
            GUILayout.Label(GetItemText(itemTooltip));
            GUILayout.FlexibleSpace();
            if (activeItemTooltip)
            {
                GUILayout.Label(LocalizationController.GetText("Profile.PersonalData.ItemToNonActive"));
            }
            else
            {
                GUILayout.Label(LocalizationController.GetText("Profile.PersonalData.ItemToActive"));
            }
            GUILayout.EndVertical();
        }
        else if (addNewCellTooltip > 0)
        {
            // Code 1 shows the active-cell price and code 2 the spare-cell price, followed by the
            // currency name in lower case.
            string headerString = string.Format("{0} {1} {2}",
                                                LocalizationController.GetText("Profile.PersonalData.BuyCell"),
                                                (addNewCellTooltip == 1) ? buyActiveCellPrice : buyCellPrice,
                                                LocalizationController.GetText("Currency.Monets").ToLower());

            GUILayout.Label(headerString);
        }
    }

    private void PersonalDataWindowGUI(int windowID)
    {
        // Tooltip state is rebuilt on every pass of the window. It is cleared here and set again
        // only by the Repaint hover checks below, so it follows the mouse and never keeps an old
        // value.
        itemTooltip = null;
        activeItemTooltip = false;
        addNewCellTooltip = 0;

        DrawHeader();
        GUI.skin = mainMenu.smallDefaultLeftAlignSkin;

        GUILayout.BeginVertical();
        GUILayout.Space(10);

        GUILayout.BeginHorizontal();
        GUILayout.Space(225);
        GUILayout.Label(LocalizationController.GetText("Profile.PersonalData.ActiveInventory"));
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        // currentItem and wareItem stay null for free characters. For a paid character, a non-null
        // wareItem means the player owns it, which hides the buy button and the price further
        // down.
        Item currentItem = null;
        Sklad wareItem = null;
        if (currentCharacter.IsPaid() && characterToItem.ContainsKey((int)currentCharacter.type))
        {
            currentItem = (Item)characterToItem[(int)currentCharacter.type];
            wareItem = gameController.GetWareItemById(currentItem.GetId());
        }

        // Both inventory rows are hidden while a message box is open, so their buttons can't be
        // clicked behind it.
        if (!mainMenu.IsShowMessageBox())
        {
            GUILayout.BeginHorizontal();
            GUILayout.Space(220);
            scrollPos = GUILayout.BeginScrollView(scrollPos, GUILayout.Height(140));

            GUILayout.BeginHorizontal();
            int activeSlotsCount = gameController.GetUserInventoryActiveSlotsCount();
            // Active slots are numbered from 1, and that number is also the key label shown under
            // each cell.
            for (int i = 1; i <= activeSlotsCount; i++)
            {
                Sklad activeWareItem = gameController.GetWareItemBySlot(i);
                if (activeWareItem != null && activeWareItem.item != null)
                {
                    GUILayout.BeginVertical();
                    GUI.skin = cellSkin;

                    Texture2D texture = activeWareItem.item.GetItemIcon();
                    if (texture == null)
                    {
                        texture = loadingItemIcon;
                    }
                    if (GUILayout.Button(texture, GUILayout.Width(cellWidth), GUILayout.Height(cellHeight)))
                    {
                        // Clicking an active item moves it to the spare row by giving it
                        // INVENTORY_FREE_SLOT, but only if a spare slot is free; otherwise the
                        // inventory-full box is shown.
                        if (gameController.IsUserHaveFreeNonActiveItemSlot())
                        {
                            gameController.SetItemSlot(activeWareItem.item.GetId(), Utils.INVENTORY_FREE_SLOT);
                        }
                        else
                        {
                            mainMenu.ShowOutOfFreeCellMessageBox(LocalizationController.GetText("MessageBox.Header"),
                                                                 LocalizationController.GetText("Profile.PersonalData.InventoryFull"),
                                                                 310,
                                                                 tooltipHeight,
                                                                    false);
                        }
                    }

                    // GetLastRect refers to the button just drawn, so the hover test must follow
                    // it directly. Testing only on Repaint, when layout rectangles are real, keeps
                    // the layout and input passes from changing tooltip state.
                    Rect lastCellButtonRect = GUILayoutUtility.GetLastRect();
                    if (Event.current.type == EventType.Repaint && lastCellButtonRect.Contains(Event.current.mousePosition))
                    {
                        itemTooltip = activeWareItem.item;
                        activeItemTooltip = true;
                    }

                    string dateEnd = activeWareItem.GetDateEndText();
                    if (dateEnd != null)
                    {
                        // The expiry text sits in the cell's top-right corner, 40 pixels in from
                        // the right edge and 3 above the top.
                        GUI.Label(new Rect(lastCellButtonRect.x + lastCellButtonRect.width - 40, lastCellButtonRect.y - 3, 40, 30), dateEnd);
                    }

                    GUI.skin = mainMenu.smallDefaultLeftAlignSkin;
                    GUILayout.BeginHorizontal();
                    string key = string.Format("{0} {1}", LocalizationController.GetText("Profile.PersonalData.Inventory.Key"), i);
                    // Auto-activated items show a shared label instead of their key number.
                    if (IsItemAutoActivated(activeWareItem.item))
                    {
                        key = LocalizationController.GetText("Profile.PersonalData.InventoryAuto");
                    }
                    GUILayout.Label(key);
                    GUILayout.EndHorizontal();

                    GUILayout.EndVertical();
                }
                else
                {
                    GUILayout.BeginVertical();
                    GUI.skin = cellSkin;
                    // The result of the empty-cell button is ignored, so clicking it does nothing.
                    GUILayout.Button(LocalizationController.GetText("Empty"), GUILayout.Width(cellWidth), GUILayout.Height(cellHeight));

                    GUI.skin = mainMenu.smallDefaultLeftAlignSkin;
                    GUILayout.BeginHorizontal();
                    GUILayout.Label(string.Format("{0} {1}", LocalizationController.GetText("Profile.PersonalData.Inventory.Key"), i));
                    GUILayout.EndHorizontal();

                    GUILayout.EndVertical();
                }
                GUI.skin = mainMenu.smallDefaultLeftAlignSkin;

                // After the last active slot a buy cell is added while there are fewer than 9
                // active slots: with 8 slots it follows slot 8, and with 9 it is not drawn. With
                // zero slots the loop body never runs, so no buy cell is drawn.
                if (i == activeSlotsCount && activeSlotsCount < 9)
                {
                    DrawBuyCell(true);
                }
            }

            GUILayout.EndHorizontal();
            GUILayout.EndScrollView();

            if (!mainMenu.IsShowMessageBox())
            {
                scrollPos = Utils.ScrollUpdate(scrollPos);
            }
            GUILayout.EndHorizontal();
        }

        // The image spans x 36 to 226. The checkmark position and the skin hover test below depend
        // on this rectangle.
        Rect characterImage = new Rect(36, 150, 190, 292);
        if (currentCharacter.preview != null)
        {
            GUI.DrawTexture(characterImage, currentCharacter.preview, ScaleMode.StretchToFill, false, 0f);
        }
        showSkinTooltip = false;
        if (Event.current.type == EventType.Repaint && characterImage.Contains(Event.current.mousePosition))
        {
            showSkinTooltip = true;
        }

        if (!mainMenu.IsShowMessageBox())
        {
            GUI.Label(new Rect(45, 410, 200, 40), LocalizationController.GetText(string.Format("Character.{0}", (int)currentCharacter.type)));
        }

        // The checkmark appears only while the browsed character is the selected one. Its x is the
        // image's right edge, 226, minus the mark width minus 5, so a 32-pixel mark starts at 189.
        if (currentCharacter.preview != null && GetCharacterByType((int)currentSkin) == selectedCharacter)
        {
            GUI.DrawTexture(new Rect(226 - ok.width - 5, 155, ok.width, ok.height), ok, ScaleMode.StretchToFill);
        }

        GUILayout.Space(15);
        GUI.skin = mainMenu.smallDefaultLeftAlignSkin;
        GUILayout.BeginHorizontal();
        GUILayout.Space(225);
        GUILayout.Label(LocalizationController.GetText("Profile.PersonalData.FreeInventory"));
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        ArrayList items = gameController.GetUserItemsWithFreeSlot();

        if (!mainMenu.IsShowMessageBox())
        {
            GUILayout.BeginHorizontal();
            GUILayout.Space(220);
            spareScrollPos = GUILayout.BeginScrollView(spareScrollPos, GUILayout.Height(113));

            GUILayout.BeginHorizontal();
            int inactiveSlotsCount = gameController.GetUserInventoryNotActiveSlotsCount();
            // The value from the controller is overwritten, so the spare row draws at least 10
            // cells and one for each spare item. Cells beyond items.Count draw as empty.
            inactiveSlotsCount = Mathf.Max(10, items.Count);
            for (int i = 0; i < inactiveSlotsCount; i++)
            {
                if (i < items.Count)
                {
                    Item spareItem = (Item)items[i];

                    GUI.skin = cellSkin;
                    Texture2D texture = spareItem.GetItemIcon();
                    if (texture == null)
                    {
                        texture = loadingItemIcon;
                    }
                    if (GUILayout.Button(texture, GUILayout.Width(cellWidth), GUILayout.Height(cellHeight)))
                    {
                        // GetFreeActiveItemSlotForItem returns INVENTORY_FREE_SLOT when no active
                        // slot can take the item, and that opens the active-full box instead of
                        // moving the item.
                        int slot = gameController.GetFreeActiveItemSlotForItem(spareItem);
                        if (slot != Utils.INVENTORY_FREE_SLOT)
                        {
                            gameController.SetItemSlot(spareItem.GetId(), slot);
                        }
                        else
                        {
                            mainMenu.ShowOutOfFreeCellMessageBox(LocalizationController.GetText("MessageBox.Header"),
                                                                 LocalizationController.GetText("Profile.PersonalData.InventoryActiveFull"),
                                                                 310,
                                                                 tooltipHeight,
                                                                    true);
                        }
                    }

                    Rect lastCellButtonRect = GUILayoutUtility.GetLastRect();
                    if (Event.current.type == EventType.Repaint && lastCellButtonRect.Contains(Event.current.mousePosition))
                    {
                        itemTooltip = spareItem;
                        activeItemTooltip = false;
                    }

                    // Spare entries come as Item, so the owned record is looked up by id to get
                    // the expiry text.
                    Sklad spareWareItem = gameController.GetWareItemById(spareItem.GetId());
                    if (spareWareItem != null)
                    {
                        string dateEnd = spareWareItem.GetDateEndText();
                        if (dateEnd != null)
                        {
                            GUI.Label(new Rect(lastCellButtonRect.x + lastCellButtonRect.width - 40, lastCellButtonRect.y - 3, 40, 30), dateEnd);
                        }
                    }

                    GUI.skin = mainMenu.defaultSkin;
                }
                else
                {
                    GUI.skin = cellSkin;
                    GUILayout.Button(LocalizationController.GetText("Empty"), GUILayout.Width(cellWidth), GUILayout.Height(cellHeight));
                    GUI.skin = mainMenu.defaultSkin;
                }

                GUILayout.BeginHorizontal();
                GUILayout.Space(1);
                GUILayout.EndHorizontal();

                // The buy cell follows the last drawn cell. Since inactiveSlotsCount is at least
                // 10 it is always shown: after cell 10 with 3 items, or after cell 12 with 12
                // items.
                if (i == inactiveSlotsCount - 1)
                {
                    DrawBuyCell(false);
                }
            }
            GUILayout.EndHorizontal();
            GUILayout.EndScrollView();

            if (!mainMenu.IsShowMessageBox())
            {
                spareScrollPos = Utils.ScrollUpdate(spareScrollPos);
            }

            GUILayout.Space(10);
            GUILayout.EndHorizontal();
        }

        if (!mainMenu.IsShowMessageBox())
        {
            GUILayout.Space(15);
            GUILayout.BeginHorizontal();

            // At type 0 the left arrow is disabled, so currentSkin can't go below 0. GUI.enabled
            // stays false until the branch below sets it.
            if (currentSkin <= 0) GUI.enabled = false;
            GUI.skin = cellSkin;
            if (GUILayout.Button(arrowLeft, GUILayout.Width(36)))
            {
                currentSkin--;
                currentCharacter = GetCharacterByType(currentSkin);
            }

            GUI.skin = mainMenu.smallGreenSkin;
            // Browsing the selected character shows a disabled Selected button. Otherwise a paid,
            // unowned character gets Buy and every other character gets Select.
            if (GetCharacterByType(currentSkin) == selectedCharacter)
            {
                GUI.enabled = false;
                GUILayout.Button(LocalizationController.GetText("Profile.PersonalData.Selected"), GUILayout.Width(110));
            }
            else
            {
                GUI.enabled = true;
                if (currentCharacter.IsPaid() && wareItem == null)
                {
                    // No buy button appears when a paid character has no mapped item, because its
                    // price is unknown.
                    if (currentItem != null && GUILayout.Button(LocalizationController.GetText("Market.BuyItem"), GUILayout.Width(110)))
                    {
                        // Money is checked here only to choose which message box to open; this
                        // code passes currentItem to the confirmation box and buys nothing itself.
                        if (user.GetMoney() >= currentItem.GetPrice())
                        {
                            mainMenu.ShowBuyCharacterMessageBox(LocalizationController.GetText("MessageBox.BuyCharacter.Header"),
                                                                    LocalizationController.GetText("DB.Operation.ItemBuy"),
                                                                    330,
                                                                    tooltipHeight,
                                                                    currentItem);
                        }
                        else
                        {
                            mainMenu.ShowOutOfMoneyMessageBox(LocalizationController.GetText("MessageBox.Header"),
                                                                  LocalizationController.GetText("DB.Item.Error14"),
                                                                  310,
                                                                  250);
                        }
                    }
                }
                else if (GUILayout.Button(LocalizationController.GetText("Profile.PersonalData.Select"), GUILayout.Width(110)))
                {
                    // The level rule is checked again on click, so a locked character can be
                    // browsed but not selected.
                    if (gameController.GetUserLevel() >= gameController.GetLevelForSkin(currentCharacter.type))
                    {
                        // The type number is sent as decimal text, for example "3", and
                        // selectedCharacter is then updated locally.
                        user.SelectCharacter(string.Format("{0}", currentSkin));
                        selectedCharacter = currentCharacter;
                    }
                    else
                    {
                        mainMenu.ShowMessageBox(LocalizationController.GetText("MessageBox.Header"),
                                                string.Format("{0}: {1}", LocalizationController.GetText("Profile.PersonalData.SelectCharacter.ExpNeedHelp"), gameController.GetLevelForSkin(currentCharacter.type)),
                                                310,
                                                210);
                    }
                }
            }

            // The right arrow stops at GetMaxCharacters() - 1: with 5 characters, currentSkin
            // ranges from 0 to 4.
            GUI.enabled = (currentSkin < (int)@global.gameController.GetMaxCharacters() - 1);

            GUI.skin = cellSkin;
            if (GUILayout.Button(arrowRight, GUILayout.Width(36)))
            {
                currentSkin++;
                currentCharacter = GetCharacterByType(currentSkin);
            }

            GUI.skin = mainMenu.defaultSkin;
            // Reset so that later controls are enabled whatever the arrow conditions were.
            GUI.enabled = true;
            GUILayout.Space(10);
            GUILayout.EndHorizontal();

            // The price line uses the same conditions as the buy button.
            if (currentCharacter.IsPaid() && currentItem != null && wareItem == null)
            {
                ObscuredInt price = currentItem.GetPrice();
                GUILayout.Label(string.Format(" {0}: {1} {2}", LocalizationController.GetText("Market.Price"), price, LocalizationController.GetText("Currency.Monets")));
            }
        }

        GUILayout.EndVertical();
    }

    /// <summary>
    /// Linear search that returns the first character of the given type, or null when none matches.
    /// </summary>
    private SelectCharacter GetCharacterByType(int type)
    {
        foreach (SelectCharacter c in characters)
        {
            if ((int)c.type == type)
            {
                return c;
            }
        }

        return null;
    }

    /// <summary>
    /// Draws the buy-cell button for either row; active chooses which price, message box and
    /// tooltip code apply.
    /// </summary>
    private void DrawBuyCell(bool active)
    {
        GUI.skin = cellAddSkin;

        if (GUILayout.Button(string.Empty, GUILayout.Width(cellWidth), GUILayout.Height(cellHeight)))
        {
            int money = user.GetMoney();
            // Each kind of cell is compared with its own price, so enough coins for one kind can
            // still give the out-of-money box for the other.
            if (money >= buyCellPrice && !active)
            {
                mainMenu.ShowBuyCellMessageBox(LocalizationController.GetText("MessageBox.BuyCell.Header"),
                                                   LocalizationController.GetText("DB.Operation.ItemBuy"),
                                                   330,
                                                   tooltipHeight);
            }
            else if (money >= buyActiveCellPrice && active)
            {
                mainMenu.ShowBuyActiveCellMessageBox(LocalizationController.GetText("MessageBox.BuyCell.Header"),
                                                       LocalizationController.GetText("DB.Operation.ItemBuy"),
                                                       330,
                                                       tooltipHeight);
            }
            else
            {
                mainMenu.ShowOutOfMoneyMessageBox(LocalizationController.GetText("MessageBox.Header"),
                                                      LocalizationController.GetText("DB.Item.Error14"),
                                                      310,
                                                      270);
            }
        }

        // A hover sets addNewCellTooltip to 1 for the active row and to 2 for the spare row.
        if (Event.current.type == EventType.Repaint)
        {
            Rect lastCellButtonRect = GUILayoutUtility.GetLastRect();
            if (lastCellButtonRect.Contains(Event.current.mousePosition))
            {
                addNewCellTooltip = active ? 1 : 2;
            }
        }

        GUI.skin = mainMenu.defaultSkin;
    }

    /// <summary>
    /// Returns an empty string when the controller has no data for the item's id, so the tooltip
    /// then shows only the hint.
    /// </summary>
    private string GetItemText(Item item)
    {
        UserItemPrefab userItemInfo = gameController.GetUserItemDataById(item.GetId());
        if (userItemInfo == null)
        {
            return string.Empty;
        }

        return userItemInfo.GetItemText();
    }

    /// <summary>
    /// Items with no data count as not auto-activated and keep their key label.
    /// </summary>
    private bool IsItemAutoActivated(Item item)
    {
        UserItemPrefab userItemInfo = gameController.GetUserItemDataById(item.GetId());
        if (userItemInfo == null)
        {
            return false;
        }

        return userItemInfo.IsAutoActivated();
    }
}
