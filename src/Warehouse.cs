/*
 * Keeps the player's owned items as Sklad records, each pairing an item with a slot number and an
 * end-date text. Records live in both a list and a hashtable keyed by item id; CreateSkladItem and
 * RemoveSkladItem update both so they stay in step. GetTovarSklad loads the records from the
 * ObscuredPrefs key "HeroInventory" through Decode. SetItemSlot and CheckExpiredItems change them,
 * then UpdateInventory writes them back through Encode. Start must run before GetTovarSklad or
 * UpdateTovarSklad, since both use the GameController that Start finds.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Sklad
{
    public Item item;

    /// <summary>
    /// Encode writes this text verbatim, and GetDateEndText and CheckExpiredItems read it back with
    /// DateTime.Parse.
    /// </summary>
    public ObscuredString dateend = "all";
    public ObscuredInt slot = 0;

    /// <summary>
    /// Returns the slot number, which callers compare against Utils.INVENTORY_FREE_SLOT or an
    /// active slot index.
    /// </summary>
    public int GetActive() { return (int)slot; }
    public int GetItemId() { return item.GetId(); }

    // All - неограничен в дате
    // Null - // err date
    // Text - // date key
    public string GetDateEndText() 
    {
        // Null is returned for unlimited items and, below, for text that fails to parse.
        if (dateend == null || String.IsNullOrEmpty(dateend) || dateend == "all")
            return null;

        DateTime dateTimeEnd = DateTime.MinValue;

        try
        {
            dateTimeEnd = DateTime.Parse(dateend);
        }
        catch (Exception ex)
        {
            Debug.LogError("Invalid item date: " + ex.Message);
            dateTimeEnd = DateTime.MinValue;
        }

        if (dateTimeEnd == DateTime.MinValue)
            return null;

        // The remaining time is measured against the server time from the user record, not the
        // device clock.
        DateTime currTime = @global.gameController.GetDBUser().GetServerDateTime();
        if (dateTimeEnd > currTime)
        {
            TimeSpan delta = dateTimeEnd - currTime;
            // Days take priority over hours. With 2 days 5 hours left the result is "2" plus the
            // day text; with 5 hours 40 minutes left it is "5" plus the hour text.
            if (delta.Days > 0)
                return string.Format("{0} {1}", delta.Days, LocalizationController.GetText("DB.Item.ExpiredDateDay"));
            
            if (delta.Hours > 0)
                return string.Format("{0} {1}", delta.Hours, LocalizationController.GetText("DB.Item.ExpiredDateHour"));            
        }

        // Reached when the end is already past, or when under one hour remains so that delta.Hours
        // is 0; both cases show zero hours.
        return string.Format("{0} {1}", 0, LocalizationController.GetText("DB.Item.ExpiredDateHour"));
    } 
}

public class Warehouse : MonoBehaviour
{
    private GameController gameController;
    private Tovar dbItems; 
   
    /// <summary>
    /// Insertion-ordered list used by every query; GetUserItemList hands out this same instance.
    /// </summary>
    public List<Sklad> tovars = new List<Sklad>();

    /// <summary>
    /// Keyed by item id, so Hashtable.Add throws if an id is added twice.
    /// </summary>
    protected Hashtable itemMap = new Hashtable();

    // Start is called before the first frame update
    void Start()
    {
        gameController = GameObject.FindObjectOfType(typeof(GameController)) as GameController;
        if (gameController == null)
            Debug.LogError("error: func: inSklad:Start(); GameController is not found!");
 
        dbItems = GameObject.FindObjectOfType(typeof(Tovar)) as Tovar;
        if (dbItems == null)
            Debug.LogError("error: func: inSklad:Start(); Tovar is not found!");
    }

    /// <summary>
    /// Keeps only entries whose item reports IsInventory, in list order.
    /// </summary>
    public List<Sklad> GetUserInventoryItemList()
    {
        List<Sklad> list = new List<Sklad>();

        List<Sklad> items = GetUserItemList();
        for (int i = 0; i < items.Count; i++)
        {
            Sklad item = items[i];
            if (item.item.IsInventory())
                list.Add(item);
        }
         
        return list;
    }

    /// <summary>
    /// Counts inventory entries in the free slot, meaning entries not placed in an active slot.
    /// </summary>
    public int GetUserNonActiveItemCount()
    {
        int count = 0;

        List<Sklad> items = GetUserInventoryItemList();
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].GetActive() == Utils.INVENTORY_FREE_SLOT)
                count++;
        }

        return count;         
    }
         
    // Активные итемы персонажа в инвентаре, ищем по слоту
    public Item GetUserItemBySlot(int slot)
    {
        List<Sklad> items = GetUserItemList();
        for (int i = 0; i < items.Count; i++)
        {
            Sklad item = items[i];
            if (item.item.IsInventory() && item.GetActive() == slot)
                return item.item;
        }
        return null;
    }

    /// <summary>
    /// Searches every entry, inventory or not, and returns the first whose item id matches.
    /// </summary>
    public Sklad GetWareItemById(int id)
    { 
        List<Sklad> items = GetUserItemList();
        for (int i = 0; i < items.Count; i++)
        {
            Sklad item = items[i];
            if (item.GetItemId() == id)
                return item;
        }
        return null;
    }

    // Активные итемы персонажа в инвентаре, ищем по слоту
    public Sklad GetWareItemBySlot(int slot)
    {
        List<Sklad> items = GetUserItemList();
        for (int i = 0; i < items.Count; i++)
        {
            Sklad item = items[i];
            if (item.item.IsInventory() && item.GetActive() == slot)
                return item;
        }
        return null;
    }

    public Sklad CreateSkladItem(Item item, int slot, ObscuredString dateend)
    {
        Sklad skl = new Sklad();
        skl.item = item;
        skl.slot = slot;
        skl.dateend = dateend;
        // The map add runs first, so a duplicate id throws before the list changes, leaving both
        // collections consistent.
        itemMap.Add(item.GetId(), skl);
        tovars.Add(skl);
        return skl;
    }

    private void RemoveSkladItem(Sklad skl)
    {
        itemMap.Remove(skl.item.GetId());
        // List removal matches by reference, so the exact Sklad instance held in the list must be
        // passed.
        tovars.Remove(skl);
    }

    public List<Sklad> GetUserItemList()
    {
        return tovars;
    }

    // Запрос итемов из сейва
    public void GetTovarSklad()
    {
        // Both collections are cleared so a reload does not trip the map's duplicate-key check.
        tovars.Clear();
        itemMap.Clear();

        // A missing key yields an empty string, which Decode treats as no items.
        string items = ObscuredPrefs.GetString("HeroInventory", string.Empty);

        Decode(items);

        // LocalSave
        gameController.SetDBConnectionStateFinished();
    }

    public void UpdateTovarSklad()
    {
        gameController.UpdateUserItemsResult();
    }

    // Обновить слот предмета в инвентаре
    public void SetItemSlot(int idtovar, int slot)
    {
        // An unknown id is ignored and nothing is saved.
        if (itemMap.ContainsKey(idtovar))
        {
            Sklad skl = itemMap[idtovar] as Sklad;
            skl.slot = slot;
            // Each slot change rewrites the whole saved inventory.
            UpdateInventory();
        }
    }

    public void UpdateInventory()
    {
        string data = Encode();

        ObscuredPrefs.SetString("HeroInventory", data);

        try
        {
            // A save failure is only logged, and the in-memory records stay changed.
            ObscuredPrefs.Save();
        }
        catch (Exception ex)
        {
            Debug.LogError("Can't save user inventory data: " + ex.Message);
        }
    }

    private void Decode(ObscuredString data)
    {
        string inventoryData = ((string)data).Trim();
        // An empty string and "0" both mean an empty inventory.
        if (inventoryData == string.Empty || inventoryData == "0")
            return;

        // Records are separated by '&', each as id-slot-dateend; for example "5-2-all&9-3-all"
        // yields two items.
        string[] items = inventoryData.Split('&');
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i] != string.Empty)
            {
                string[] slots = items[i].Split('-');
                if (slots.Length == 3 && slots[0] != string.Empty &&
                    slots[1] != string.Empty && slots[2] != string.Empty)
                {
                    int itemId = Convert.ToInt32(slots[0]);

                    // Проверим данные
                    UserItemPrefab userItemPrefab = @global.gameController.GetUserItemDataById(itemId);
                    // Records whose id has no user item data or no item definition are logged and
                    // skipped rather than failing the whole load.
                    if (userItemPrefab == null)
                    {
                        Debug.LogError("error: unknown id in data. Id = " + itemId);
                        continue;
                    }

                    Item userItem = @global.gameController.GetItemById(itemId);
                    if (userItem == null)
                    {
                        Debug.LogError("error: unknown item in data. Id = " + itemId);
                        continue;
                    }

                    int slot = Convert.ToInt32(slots[1]);
                    // Besides the free-slot value, slots run from 0 to the active slot count
                    // inclusive: with 4 active slots, 4 is accepted and 5 is rejected.
                    if (slot != Utils.INVENTORY_FREE_SLOT &&
                        (slot < 0 || slot > @global.gameController.GetUserInventoryActiveSlotsCount()))
                    {
                        Debug.LogError("error: invalid slot number in data. Number = " + slot);
                        continue;
                    }

                    CreateSkladItem(userItem, slot, slots[2]);
                }
                else
                {
                    Debug.LogError("error: invalid parameters is data. Count = " + slots.Length);
                }
            }
            else
            {
                Debug.LogError("error: empty parameters is data!");
            }
        }
    }

    private string Encode()
    {
        string data = string.Empty;
        // Records are joined with '&' and none is placed before the first. Their order follows the
        // hashtable's enumeration, which Decode does not depend on.
        foreach (Sklad item in itemMap.Values)
        {
            string itemData = string.Format("{0}-{1}-{2}", item.item.GetId(), item.slot, item.dateend);
            if (data != string.Empty)
                data = string.Format("{0}&{1}", data, itemData);
            else
                data = itemData;
        }
            
        return data; 
    }

    public void CheckExpiredItems(DateTime currentDate)
    {
        // Expired entries are collected first because removing from itemMap while enumerating its
        // Values would throw.
        List<Sklad> expiredItems = new List<Sklad>();
        foreach (Sklad item in itemMap.Values)
        {
            // Проверку на истечение срока

            if (item.GetDateEndText() == null)
            {
                // An entry with no readable end date is removed only when its prefab has a
                // positive duration.
                if (item.item.prefab.duration > 0)
                    expiredItems.Add(item);
                continue;
            }

            DateTime dateTimeEnd = DateTime.MinValue;

            try
            {
                dateTimeEnd = DateTime.Parse(item.dateend);
            }
            catch (Exception ex)
            {
                Debug.LogError("Invalid item date: " + ex.Message);
                dateTimeEnd = DateTime.MinValue;
            }

            if (dateTimeEnd == DateTime.MinValue)
            {
                // Просрочен при попытке прочитать дату
                if (item.item.prefab.duration > 0)
                    expiredItems.Add(item);
                continue;
            }  
                
            // The comparison is strict, so an item ending exactly at currentDate is kept.
            if (dateTimeEnd < currentDate)
                expiredItems.Add(item);
        }

        if (expiredItems.Count > 0)
        {
            for (int i = 0; i < expiredItems.Count; i++)
            {
                RemoveSkladItem(expiredItems[i]);
            }

            // The inventory is saved only when at least one item was removed.
            UpdateInventory();
        }
    }
}
