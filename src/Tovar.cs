/*
 * Builds the item catalog from the game controller's user items. GetTovarCategory clears and
 * refills a list and an id-keyed map, then reports the DB connection state as finished. Lookups go
 * through the map by id and return null when the id is absent. Start must have found a
 * GameController before GetTovarCategory runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class Tovar : MonoBehaviour
{
    GameController gameController = null;

    public List<Item> tovars = new List<Item>();
    /// <summary>
    /// Keys are boxed int ids from GetId. Hashtable.Add throws on a duplicate id, which would stop
    /// the rebuild before SetDBConnectionStateFinished is called.
    /// </summary>
    protected Hashtable itemMap = new Hashtable();

    void Start()
    {  
        gameController = (GameController)FindObjectOfType(typeof(GameController));
    }

    public void GetTovarCategory()
    {
        tovars.Clear();
        itemMap.Clear();

        ICollection collection = gameController.GetUserItemsCollection();

        // Every element must be a UserItemPrefab, or the foreach cast throws.
        foreach (UserItemPrefab dbItem in collection)
        {
            Item item = new Item();
            item.prefab = dbItem;

            tovars.Add(item);
            itemMap.Add(item.GetId(), item);
        }

        gameController.SetDBConnectionStateFinished();
    }

    public List<Item> GetItemsList() { return tovars; }
    
    public Item GetVipItem()
    {
        // The ObscuredInt converts to int for GetItemById. Like the other fixed ids, this one
        // returns null until the catalog holds it.
        ObscuredInt id = 500;
        return GetItemById(id);
    }

    public Item GetBuyNickNameItem()
    {
        ObscuredInt id = 501;
        return GetItemById(id);
    }

    public Item GetBuyCellItem()
    {
        ObscuredInt id = 502;
        return GetItemById(id);
    }

    public Item GetBuyActiveCellItem()
    {
        ObscuredInt id = 503;
        return GetItemById(id);
    }

    public Item GetFightUpItem()
    {
        ObscuredInt id = 504;
        return GetItemById(id);
    }

    public Item GetItemById(int id)
    {
        // The boxed int key matches the int keys added in GetTovarCategory by value.
        if (itemMap.ContainsKey(id))
        {
            return (Item)itemMap[ id ];
        }
        return null;
    }

    public Item GetCharacterItemByType(CHARACTER type)
    {
        // Returns null whatever the type.
        return null;
    }
}
