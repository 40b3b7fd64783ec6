/*
 * Shows a market tab listing the inventory items the user does not own yet, split into six
 * category lists, with one scrollable row per item. On activation, FillWeaponList rebuilds every
 * category list from the game controller and SwitchToSwords renders the sword list. After that,
 * the level, experience, VIP and coin labels are refreshed. Each Show handler sets
 * currentListIndex and then calls UpdateList, which clears and rebuilds the rows, scrolls to a row
 * near the user's level and disables the active tab's button. Deactivating the tab destroys the
 * rows.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using System.Linq;

public class UITabMarket : UIBaseTab
{
	#region Global
	
	/// <summary>
	/// Rows are parented here, and UpdateList sets its height to the total height of the stacked
	/// rows.
	/// </summary>
	public RectTransform content;
	public ScrollRect scroll;
	public GameObject rowPrefab;
	
	public Text userExpierienceText;
	public Text useLevelText;
	public Text itemDescription;
    public Text vipButtonText;
    public Text coinsText;
	
	/// <summary>
	/// Tab index: 0 one-handed swords, 1 axes, 2 two-handed, 3 helmets, 4 items, 5 shields; it also
	/// indexes buttons.
	/// </summary>
	private int currentListIndex = 0;
	/// <summary>
	/// The button at position i is disabled while tab i is shown, so the array order must follow
	/// the tab indices.
	/// </summary>
	public Button[] buttons;
	
	#endregion
	
	/// <summary>
	/// FillWeaponList clears these lists and refills them with Item objects each time it runs.
	/// </summary>
	ArrayList swordList = new ArrayList();
	ArrayList axeList = new ArrayList();
	ArrayList sword2List = new ArrayList();
	ArrayList defendList = new ArrayList();
	ArrayList itemsList = new ArrayList();
    ArrayList shieldList = new ArrayList();
	
	/// <summary>
	/// Sorts items by prefab level in ascending order. A pair where either prefab is null compares
	/// as equal.
	/// </summary>
	public class SortItemsByLevel : IComparer
	{
		int IComparer.Compare(System.Object obj1, System.Object obj2)
		{
			Item item1 = (Item)obj1;
			Item item2 = (Item)obj2;
			
			UserItemPrefab prefab1 = item1.prefab;
			UserItemPrefab prefab2 = item2.prefab;
			
			if(prefab1 == null || prefab2 == null)
			{
				return 0;	
			}
			
			// For levels 3 and 5 this returns -1, so the lower-level item sorts first.
			if((int)prefab1.level < (int)prefab2.level) return -1;
			if((int)prefab1.level > (int)prefab2.level) return 1;
			else return 0;
		}
	}
	
	public override void OnBecomeActive ()
	{	
		// The lists must be filled before SwitchToSwords, because it renders swordList straight
		// away.
		FillWeaponList();
		SwitchToSwords();
		int lvl = (int)global.gameController.GetUserLevel();
		// Shows the current experience against the threshold for the next level; for example, at
		// level 4 the target comes from GetExpirienceByLevel(5).
		userExpierienceText.text = string.Format("{0}: {1}/{2}", LocalizationController.GetText("MainMenu.Exp"), 
		                                         global.gameController.GetDBUser().GetExpirience(),
		                                         global.gameController.GetExpirienceByLevel(lvl + 1));
		useLevelText.text = string.Format("{0}", lvl);
        UpdateVipButton();
        UpdateCoins();
	}
	
	public override void OnBecomeInactive ()
	{
		// Only the rows are destroyed here; the category lists stay until the next activation
		// refills them.
		ClearList();
	}
	
	// Update is called once per frame
	void Update () {
		CheckBackButton();
	}

    public void UpdateCoins()
    {
        int money = global.gameController.GetDBUser().GetMoney();
        coinsText.text = string.Format("{0}: {1}", LocalizationController.GetText("Currency.Monets"), money);
    }

    public void UpdateVipButton()
    {
        bool isVip = global.gameController.IsVIP();

        // A VIP user sees the VIP end date and a disabled button. Other users get the button
        // enabled with the experience offer text.
        if (isVip)
        {
            string vipText = global.gameController.GetDBUser().GetVIPDateEndText();
            vipButtonText.text = string.Format("{0}  {1}", LocalizationController.GetText("MainMenu.Vip"), vipText);
        }
        else
        {
            vipButtonText.text = LocalizationController.GetText("MainMenu.GetExp");
        }

        // Expects the Button on the text's direct parent; if it is not there, GetComponent returns
        // null and the next line throws.
        Button button = vipButtonText.transform.parent.GetComponent<Button>();
        button.interactable = !isVip;
    }

    /// <summary>
    /// Refills all lists and re-renders the current tab without sound, metric or scroll stop. An
    /// index outside 0–5 leaves the rows unchanged.
    /// </summary>
    public void UpdateItemList()
    {
        FillWeaponList();

        if (currentListIndex == 0)
        {
            UpdateList(swordList);
        }

        else if (currentListIndex == 1)
        {
            UpdateList(axeList);
        }
        else if (currentListIndex == 2)
        {
            UpdateList(sword2List);
        }
        else if (currentListIndex == 3)
        {
            UpdateList(defendList);
        }
        else if (currentListIndex == 4)
        {
            UpdateList(itemsList);
        }
        else if (currentListIndex == 5)
        {
            UpdateList(shieldList);
        }
    }


    #region Public
    /// <summary>
    /// The click sound is played here and not in SwitchToSwords, so OnBecomeActive can open the
    /// sword tab silently.
    /// </summary>
    public void ShowSwords()
    {
        global.panelController.menu.PlayTabClickSound();
        SwitchToSwords();
    }
    //Обновление и переключение на список мечей
    void SwitchToSwords()
    {
        // Stopping leftover scroll velocity keeps inertia from moving the content after UpdateList
        // snaps it.
        scroll.StopMovement();
        currentListIndex = 0;
        itemDescription.text = LocalizationController.GetText("Market.Swords.Help");
        UpdateList(swordList);
        global.gameController.SendScreenMetric("Tab.Market.Swords");
    }

	public void ShowAxes()
	{
        scroll.StopMovement();
        global.panelController.menu.PlayTabClickSound();
		currentListIndex = 1;
		itemDescription.text = LocalizationController.GetText("Market.Axes.Help");
		UpdateList(axeList);
        global.gameController.SendScreenMetric("Tab.Market.Axes");
	}

    public void Show2Swords()
    {
        scroll.StopMovement();
        global.panelController.menu.PlayTabClickSound();
        currentListIndex = 2;
        itemDescription.text = LocalizationController.GetText("Market.Swords2.Help");
        UpdateList(sword2List);
        global.gameController.SendScreenMetric("Tab.Market.TwoHandedSwords");
    }
    public void ShowHelmets()
    {
        scroll.StopMovement();
        global.panelController.menu.PlayTabClickSound();
        currentListIndex = 3;
        itemDescription.text = LocalizationController.GetText("Market.Helmets.Help");
        UpdateList(defendList);
        global.gameController.SendScreenMetric("Tab.Market.Helmets");
    }
    public void ShowItems()
    {
        scroll.StopMovement();
        global.panelController.menu.PlayTabClickSound();
        currentListIndex = 4;
        itemDescription.text = LocalizationController.GetText("Market.Items.Help");
        UpdateList(itemsList);
        global.gameController.SendScreenMetric("Tab.Market.Items");
    }

    public void ShowShields()
    {
        scroll.StopMovement();
        global.panelController.menu.PlayTabClickSound();
        currentListIndex = 5;
        itemDescription.text = LocalizationController.GetText("Market.Shields.Help");
        UpdateList(shieldList);
        global.gameController.SendScreenMetric("Tab.Market.Shields");
    }
    #endregion
    

	/// <summary>
	/// Works in two passes. The first collects inventory items that GetUserItemById does not find
	/// for the user and clears their guiSelected flag. The second routes each collected item to a
	/// list by category. A weapon that none of the three Utils checks matches goes into no list,
	/// and so do other categories. If the item list is null, every list stays empty.
	/// </summary>
	void FillWeaponList()
	{
		int i = 0;

        swordList.Clear();
		axeList.Clear();
		sword2List.Clear();
		shieldList.Clear();
		defendList.Clear();
        itemsList.Clear();
		
        List<Item> items = global.gameController.GetItemsList(); 

		if(items == null)
			return;		

        ArrayList availableItems = new ArrayList();

		for(i = 0; i < items.Count; i++)
		{
			Item item = items[i];

			if(item.IsInventory())
			{
		        item.guiSelected = false;

                if (global.gameController.GetUserItemById(item.GetId()) == null)
                { 
				    availableItems.Add(item);
                }
			}			
		}

		for(i = 0; i < availableItems.Count; i++)
		{
			Item item = (Item)availableItems[i];
			ITEM_CATEGORY category = item.GetCategory();

			// The checks run in order, so a weapon that passes more than one check goes only to
			// the first list that matches.
			if(category == ITEM_CATEGORY.WEAPON)
			{
				//Добавлено для отделения мечей друг от друга
				if(Utils.IsOneHandedSword(item.GetId())) 
				{
                    swordList.Add(item);
				}
				else if(Utils.IsAxe(item.GetId()))
				{
                    axeList.Add(item);
				}
				else if(Utils.IsTwoHandedWeapon(item.GetId()))
				{
                    sword2List.Add(item);
				}
			}
			else if(category == ITEM_CATEGORY.HELMET)
			{
                defendList.Add(item);
			}
			else if(category == ITEM_CATEGORY.ITEM)
			{
                itemsList.Add(item);
			}
            else if (category == ITEM_CATEGORY.SHIELD)
            {
                shieldList.Add(item);
            }
		}

        // Ascending level order is what makes the fallback search in UpdateList land on the
        // highest level below the user's.
        swordList.Sort(new SortItemsByLevel());
        axeList.Sort(new SortItemsByLevel());
        sword2List.Sort(new SortItemsByLevel());
        shieldList.Sort(new SortItemsByLevel());
        defendList.Sort(new SortItemsByLevel());
        availableItems.Sort(new SortItemsByLevel());
	}
	

	/// <summary>
	/// Rebuilds the rows for one list, sizes content to fit them, scrolls to a target row and
	/// refreshes the tab buttons.
	/// </summary>
	void UpdateList(ArrayList currentList)
	{
		ClearList();
		
		RectTransform prefabRect;
		float currentPos = 0;
		GameObject rootRowObj = null;
		UIMarketRow row = null;
	
		List<RectTransform> list = new List<RectTransform>(); 	

		// fallbackIndex starts at 0, so a fallback candidate at index 0 looks the same as "no
		// candidate"; targetItemNum then stays 0 either way.
		int fallbackIndex = 0;
		int fallbackLevel = 1;
		int targetItemNum = 0;

		int lvl = (int)global.gameController.GetUserLevel();
		bool targetFound = false;

		for(int itemIndex = 0; itemIndex < currentList.Count; itemIndex++)
		{
			Item item = (Item)currentList[itemIndex];
			
            // Skipped items get no row, so row indices can differ from indices into currentList.
            if (!item.IsAvailable())
                continue;

            UserItemPrefab prefab = item.prefab;

			// Rows are placed at y 0, -110, -220 and so on; after n rows currentPos is -110n.
			rootRowObj =  (GameObject)GameObject.Instantiate(rowPrefab, new Vector3(0, currentPos, 0), Quaternion.identity);
			rootRowObj.transform.SetParent(content.transform, false);
			
			row = rootRowObj.GetComponent<UIMarketRow>();
			
			row.SetItemId(item.GetId());
			row.itemImage.sprite = prefab.GetImage();
			row.price.text = string.Format("{0}: {1}", LocalizationController.GetText("Market.Price"), item.prefab.price);
			row.level.text = string.Format("{0}: {1}", LocalizationController.GetText("Fights.Level"), item.prefab.level);
            // A positive duration adds the number of days to the buy label; zero or a negative
            // value shows the plain buy label.
            if (prefab.duration > 0)
            {
                row.button.text = string.Format("{0} {1} {2} {3}", LocalizationController.GetText("Market.BuyItem"), LocalizationController.GetText("Market.DurationBy"), item.prefab.duration, LocalizationController.GetText("Market.DurationDay"));
            }
            else
            {
                row.button.text = LocalizationController.GetText("Market.BuyItem");
            }
			row.description.text = item.GetItemText();
			
			prefabRect = rootRowObj.GetComponent<RectTransform>();
			
			
			list.Add(prefabRect);
			
			currentPos -= 110;

			// The first row whose level equals the user's is the target. Otherwise the fallback
			// moves to the first row of each new lower level it meets. For example, with levels 1,
			// 2, 2, 3 and user level 5, the fallback ends at row 3.
			if(prefab != null && !targetFound)
			{
				if(prefab.level == (ObscuredInt)lvl)
				{
					// targetItemNum indexes the row list, which SnapToRect uses.
					targetItemNum = list.Count - 1;
					targetFound = true;
				}
				else
				{
					if(fallbackLevel != (int)prefab.level && (int)prefab.level < lvl)
					{
						fallbackLevel = (int)prefab.level;
						fallbackIndex = list.Count - 1;
					}
				}
			}
			
		}

		// With no exact match and no fallback past row 0, the target stays at the top row.
		if(!targetFound)
		{
			if(fallbackIndex > 0)
				targetItemNum = fallbackIndex;
		}

		global.gameController.UpdateFontForObject(content.transform);
		
		// For example, four rows give a currentPos of -440, so the content height is 440.
		content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Abs(currentPos));
		// For an empty list, Count is 0 and the target is 0, so no snap happens.
		if(targetItemNum < list.Count) SnapToRect(list[targetItemNum]);

		// Reads currentListIndex, so callers must set it before calling UpdateList.
		for(int i = 0; i < buttons.Length; i++)
		{
			buttons[i].interactable = currentListIndex != i;
		}
	}

	void SnapToRect (RectTransform target)
	{
		// Forces a layout pass so the newly created rows have positions before they are measured.
		Canvas.ForceUpdateCanvases();
		// Sets the content's vertical anchored position to the gap between content and target in
		// the scroll rect's local space, which moves the target row toward the top of the view.
		content.anchoredPosition = new Vector2(content.anchoredPosition.x, scroll.transform.InverseTransformPoint(content.transform.position).y - scroll.transform.InverseTransformPoint(target.transform.position).y);
	}	

	void ClearList()
	{
		UIMarketRow[] rows = content.GetComponentsInChildren<UIMarketRow>();
		
		foreach(UIMarketRow row in rows)
		{		
			// Destroy takes effect at the end of the frame, so during the same UpdateList call the
			// old rows are still children of content.
			GameObject.Destroy(row.gameObject);
		}
	}

    public void OnShowBuyVip()
    {
        // Plays the click sound before opening the VIP purchase dialog.
        global.panelController.menu.PlayButtonClickSound();

        global.messageBoxController.ShowBuyVip();
    }

    public void OnShowBuyCoins()
    {
        // Plays the click sound before opening the coin purchase dialog.
        global.panelController.menu.PlayButtonClickSound();

        global.messageBoxController.AddMoney();
    }
}
