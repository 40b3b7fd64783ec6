/*
 * Shows a market window that lists the items the user does not own yet, split into six tabs, and
 * starts a buy flow for a chosen item. OnBecomeActive caches the user level and rebuilds the six
 * tab lists from the game controller's item list, each sorted by required level. The first
 * activation selects the sword tab. Switching tabs calls SetStartScrollPos, which queues icons for
 * loading and scrolls to items near the user's level. WindowGUI, drawn through DrawGUI, renders
 * one row per item and sends a buy click to a confirmation, out-of-money, out-of-level or
 * inventory-full message box.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class TabMarket : BaseTab
{
    /// <summary>
    /// Size in pixels of the square icon box at the left of each row; the text box beside it shares
    /// this height.
    /// </summary>
    private const int cellWidth = 105;
    private const int cellHeight = 105;

    
    public GUISkin buySkin;
    public GUISkin buyLabelSkin;

    /// <summary>
    /// Id passed to GUI.Window, which Unity uses to tell windows apart, so it must not clash with
    /// another window drawn in the same frame.
    /// </summary>
    private int windowId = 9003;

    /// <summary>
    /// One list per tab. WindowGUI picks the help text by comparing currentList to these by
    /// reference, which keeps working because FillWeaponList clears and refills the same objects
    /// instead of replacing them.
    /// </summary>
    ArrayList swordList = new ArrayList();
    ArrayList axeList = new ArrayList();
    ArrayList sword2List = new ArrayList();
    ArrayList defendList = new ArrayList();
    ArrayList itemsList = new ArrayList();
    ArrayList shieldList = new ArrayList();

    public TabMarket()
        : base ()
    {
       
    }

    protected override void Init()
    {
        base.Init();
    }

    private Vector2 itemsScrollPos;

    /// <summary>
    /// List of the selected tab. It is null until the first OnBecomeActive and is kept across later
    /// activations, so the tab choice survives.
    /// </summary>
    private ArrayList currentList;

    public override void DrawGUI()
    {
        // A blocked user gets no market window at all.
        if (user.IsBlocked())
        {
            return;
        }
        windowRect = GUI.Window(windowId, windowRect, WindowGUI, LocalizationController.GetText("MainMenu.Market"));
    }

    protected override void Think()
    {
    }


    /// <summary>
    /// Level cached by OnBecomeActive; SetStartScrollPos reads it to choose where to scroll.
    /// </summary>
    private int userLevel = 1;

    private void WindowGUI(int windowID)
    {
        // Disables every control drawn below while a message box is open.
        GUI.enabled = !mainMenu.IsShowMessageBox();
        float money = user.GetMoney();
        // This local is read fresh each frame and hides the cached field; the buy level check uses
        // it, while scroll placement uses the field.
        ObscuredInt userLevel = gameController.GetUserLevel();

        DrawLightHeader();

        GUI.skin = mainMenu.defaultSkinWithLabels;
        if (currentList == swordList)
        {
            GUILayout.Label(LocalizationController.GetText("Market.Swords.Help"));
        }
        else if (currentList == axeList)
        {
            GUILayout.Label(LocalizationController.GetText("Market.Axes.Help"));
        }
        else if (currentList == sword2List)
        {
            GUILayout.Label(LocalizationController.GetText("Market.Swords2.Help"));
        }
        else if (currentList == shieldList)
        {
            GUILayout.Label(LocalizationController.GetText("Market.Shields.Help"));
        }
        else if (currentList == defendList)
        {
            GUILayout.Label(LocalizationController.GetText("Market.Helmets.Help"));
        }
        else if (currentList == itemsList)
        {
            GUILayout.Label(LocalizationController.GetText("Market.Items.Help"));
        }
        GUI.skin = mainMenu.smallDefaultSkin;
        GUILayout.BeginHorizontal();
        // Each tab button switches the list and runs scroll placement again, which also queues
        // that tab's icons for loading.
        if (GUILayout.Button(LocalizationController.GetText("Market.TabSwords"))) {
            currentList = swordList;
            SetStartScrollPos();
        }
        if (GUILayout.Button(LocalizationController.GetText("Market.TabAxes"))) {
            currentList = axeList;
            SetStartScrollPos();
        }
        if (GUILayout.Button(LocalizationController.GetText("Market.TabTwoHandedSwords"))) {
            currentList = sword2List;
            SetStartScrollPos();
        }
        if (GUILayout.Button(LocalizationController.GetText("Market.TabShields"))) {
            currentList = shieldList;
            SetStartScrollPos();
        }
        if (GUILayout.Button(LocalizationController.GetText("Market.TabDefend"))) {
            currentList = defendList;
            SetStartScrollPos();
        }
        if (GUILayout.Button(LocalizationController.GetText("Market.TabItems"))) {
            currentList = itemsList;
            SetStartScrollPos();
        }
        GUILayout.EndHorizontal();

        GUILayout.Space(10);

        GUI.skin = mainMenu.tableSkin;
        itemsScrollPos = GUILayout.BeginScrollView(itemsScrollPos);

        for (int i = 0; i < currentList.Count; i++)
        {
            Item curentItem = (Item)currentList[i];
            // Unavailable items stay in the list but get no row.
            if (!curentItem.IsAvailable())
            {
                continue;
            }
            GUILayout.BeginHorizontal();

            Texture2D buttonTexture = curentItem.GetItemIcon();
            if (buttonTexture == null)
            {
                // An icon that has not loaded yet shows the shared placeholder.
                buttonTexture = loadingItemIcon;
            }
            GUILayout.Box(buttonTexture, GUILayout.Width(cellWidth), GUILayout.Height(cellHeight));
            GUILayout.Box(GetItemText(curentItem), GUILayout.Height(cellHeight));

            // The skins change inside each row. Setting tableSkin again after the buy button lets
            // the next row's boxes draw with it.
            GUI.skin = buyLabelSkin;
            GUILayout.BeginVertical(GUILayout.Width(150));
            float price = curentItem.GetPrice();
            if (price > 0)
            {
                // The price and level buttons only display text; their click result is ignored.
                GUILayout.Button(string.Format("{0}: {1}", LocalizationController.GetText("Market.Price"), curentItem.GetPrice()));
            }
            else
            {
                GUILayout.Button(LocalizationController.GetText("Market.PriceFree"));
            }
            // An item without level data counts as requiring level 1.
            int userLevelReqierment = 1;
            UserItemPrefab itemData = @global.gameController.GetUserItemDataById(curentItem.GetId());
            if (itemData != null)
            {
                userLevelReqierment = itemData.level;
                GUILayout.Button(string.Format("{0}: {1}", LocalizationController.GetText("Level"), userLevelReqierment));
            }

            // Evaluated again here so the buy button is also disabled for a blocked database user,
            // not only while a message box is open.
            GUI.enabled = !mainMenu.IsShowMessageBox() && !@global.gameController.GetDBUser().IsBlocked();
            GUI.skin = buySkin;
            if (GUILayout.Button(GetBuyItemText(curentItem)))
            {
                // Checks run in order: free slot, then level, then money, and only the first one
                // that fails shows its message. Example: a level-3 user with enough money who
                // clicks a level-5 item sees the level message. A price of 0 passes the money
                // check whenever money is not negative.
                if (gameController.IsUserHaveFreeSlot())
                {
                    if (userLevel >= userLevelReqierment)
                    {
                        if (money >= price)
                        {
                            // The confirmation box receives the item itself; nothing is bought
                            // inside this method.
                            mainMenu.ShowDBBuyMessageBox(LocalizationController.GetText("MessageBox.Header"), LocalizationController.GetText("DB.Operation.ItemBuy"), 300, 190, LocalizationController.GetText("Market.BuyItemOk"), curentItem);
                        }
                        else
                        {
                            mainMenu.ShowOutOfMoneyMessageBox(LocalizationController.GetText("MessageBox.Header"), LocalizationController.GetText("DB.Item.Error14"), 310, 250);
                        }
                    }
                    else
                    {
                        // The isVK flag picks which of the two level error texts is shown.
                        mainMenu.ShowOutOfLevelMessageBox(LocalizationController.GetText("MessageBox.Header"), (!@global.gameController.isVK) ? LocalizationController.GetText("DB.Item.LevelError2") : LocalizationController.GetText("DB.Item.LevelError"), 340, 260);
                    }
                }
                else
                {
                    mainMenu.ShowMessageBox(LocalizationController.GetText("MessageBox.Header"), LocalizationController.GetText("Market.InventoryFull"), 380, 210);
                }
            }
            GUI.skin = mainMenu.tableSkin;
            GUILayout.EndVertical();

            GUILayout.EndHorizontal();

            GUILayout.Space(10);
        }

        GUILayout.EndScrollView();

        if (!mainMenu.IsShowMessageBox())
        {
            // Scroll input is applied only when no message box is open.
            itemsScrollPos = Utils.ScrollUpdate(itemsScrollPos);
        }
    }

    /// <summary>
    /// Returns just the name when the item has no level data; otherwise it returns the name, a
    /// newline, then the data's own text.
    /// </summary>
    private string GetItemText(Item item)
    {
        string itemName = item.GetName();
        UserItemPrefab itemData = gameController.GetUserItemDataById(item.GetId());
        if (itemData == null)
        {
            return itemName;
        }
        string result = string.Format("{0}\n", itemName);
        result = string.Format("{0}{1}", result, itemData.GetItemText());
        return result;
    }

    /// <summary>
    /// Builds the buy button caption. A free item gets the free caption whatever its duration; a
    /// paid item adds a day count when GetSrok is positive.
    /// </summary>
    public string GetBuyItemText(Item item)
    {
        int srok = item.GetSrok();
        string text = string.Empty;

        float price = item.GetPrice();
        if (price <= 0)
        {
            return LocalizationController.GetText("Market.BuyFree");
        }
        
        if (srok > 0)
        {
            // Example: srok 30 gives the buy text, the duration word, 30, then the day word,
            // joined by spaces.
            text = string.Format("{0} {1} {2} {3}", LocalizationController.GetText("Market.BuyItem"), LocalizationController.GetText("Market.DurationBy"), item.GetSrok(), LocalizationController.GetText("Market.DurationDay"));
        }
        else
        {
            text = LocalizationController.GetText("Market.BuyItem");
        }
        return text;
    }

    public override void OnBecomeActive()
    {
        base.OnBecomeActive();

        // The level is cached before the lists are built and before the start scroll is set,
        // because SetStartScrollPos reads it.
        userLevel = gameController.GetUserLevel();
        gameController.SendScreenMetric("Tab.Market");
        FillWeaponList();
        // Only the first activation picks a tab and scroll position. Later activations keep the
        // previous tab and scroll position even though its contents were rebuilt.
        if (currentList == null)
        {
            currentList = swordList;
            SetStartScrollPos();
        }
    }

    /// <summary>
    /// Rebuilds every tab list. If the game controller has no item list, all tabs stay empty.
    /// </summary>
    private void FillWeaponList()
    {
        int i = 0;
        swordList.Clear();
        axeList.Clear();
        sword2List.Clear();
        shieldList.Clear();
        defendList.Clear();
        itemsList.Clear();

        List<Item> list = gameController.GetItemsList();

        if (list == null)
        {
            return;
        }
        ArrayList tempList = new ArrayList();
        for (i = 0; i < list.Count; ++i)
        {
            Item it = list[i];
            if (it.IsInventory())
            {
                it.guiSelected = false;
                // Items the user already owns are left out of the market; guiSelected is cleared
                // on every inventory item either way.
                if (gameController.GetUserItemById(it.GetId()) == null)
                {
                    tempList.Add(it);
                }
            }
        }

        for (i = 0; i < tempList.Count; ++i)
        {
            Item it = (Item)tempList[i];
            ITEM_CATEGORY cat = it.GetCategory();
            if (cat == ITEM_CATEGORY.WEAPON)
            {
                // A weapon that matches none of the three id checks goes into no tab.
                if (Utils.IsOneHandedSword(it.GetId()))
                {
                    swordList.Add(it);
                }
                else if (Utils.IsAxe(it.GetId()))
                {
                    axeList.Add(it);
                }
                else if (Utils.IsTwoHandedWeapon(it.GetId()))
                {
                    sword2List.Add(it);
                }
            } else if (cat == ITEM_CATEGORY.HELMET)
            {
                defendList.Add(it);
            }
            else if (cat == ITEM_CATEGORY.ITEM)
            {
                itemsList.Add(it);
            }
            else if (cat == ITEM_CATEGORY.SHIELD)
            {
                shieldList.Add(it);
            }
            else if (cat == ITEM_CATEGORY.ANIMATION)
            {
            }
        }

        // Sorting puts levels in ascending order with items that lack level data first, and
        // SetStartScrollPos relies on this order for its fallback.
        IComparer myComparer = new SortItemsByLevel();
        swordList.Sort(myComparer);

        myComparer = new SortItemsByLevel();
        axeList.Sort(myComparer);

        myComparer = new SortItemsByLevel();
        sword2List.Sort(myComparer);

        myComparer = new SortItemsByLevel();
        shieldList.Sort(myComparer);

        myComparer = new SortItemsByLevel();
        defendList.Sort(myComparer);

        myComparer = new SortItemsByLevel();
        itemsList.Sort(myComparer);
    }

    /// <summary>
    /// Sets the scroll offset for the current tab and queues each of its icons for loading. It
    /// scrolls to the first item whose level equals the cached user level. If none matches, it
    /// scrolls to a fallback item below the user level.
    /// </summary>
    public void SetStartScrollPos()
    {
        int fallbackIndex = 0;
        // fallbackLevel starts at 1, so level-1 items never start a fallback group.
        int fallbackLevel = 1;
        itemsScrollPos = Vector2.zero;
        bool isFound = false;
        for (int i = 0 ; i < currentList.Count ; ++i)
        {
            int itemId = ((Item)currentList[i]).GetId();
            UserItemPrefab prefab = @global.gameController.GetUserItemDataById(itemId);
            // Every item in the tab is queued for icon loading; the loop keeps going after a match
            // is found.
            mainMenu.AddItemForLoadingImage((Item)currentList[i]);
            if ( prefab != null && isFound == false)
            {
                if (prefab.level == userLevel)
                {
                    // Each row is counted as 123 pixels, so the fourth item (index 3) gives an
                    // offset of 369.
                    itemsScrollPos = new Vector2(0, i * 123);
                    isFound = true;
                }
                else if (fallbackLevel != prefab.level && prefab.level < userLevel)
                {
                    fallbackLevel = prefab.level;
                    fallbackIndex = i;
                }
            }
        }

        if (isFound == false)
        {
            // fallbackIndex 0 also means "nothing found", so a fallback group at index 0 leaves the
            // view at the top, which is the same place.
            if (fallbackIndex > 0)
            {
                itemsScrollPos = new Vector2(0, fallbackIndex * 123 );
            }
        }

    }



    /// <summary>
    /// Sorts items by required level, looking up each item's level data through the game controller
    /// on every comparison.
    /// </summary>
    public class SortItemsByLevel : IComparer
    {
        public SortItemsByLevel()
        {
        }
 
        /// <summary>
        /// Items are ordered by required level, ascending. Items without level data come first.
        /// </summary>
        int IComparer.Compare(System.Object obj1, System.Object obj2)
        {
            int item1 = ((Item)obj1).GetId();
            int item2 = ((Item)obj2).GetId();
            UserItemPrefab prefab1 = @global.gameController.GetUserItemDataById(item1);
            UserItemPrefab prefab2 = @global.gameController.GetUserItemDataById(item2);
            if (prefab1 == null || prefab2 == null)
                return (prefab1 == null ? 0 : 1) - (prefab2 == null ? 0 : 1);
            if (prefab1.level < prefab2.level)
            {
                return (-1);
            }
            else if (prefab1.level > prefab2.level)
            {
                return (1);
            }
            else
                return (0);
        }
    }
}
