/*
 * Wraps a UserItemPrefab and reads its fields for display and for inventory rules. The name falls
 * back to the raw title id when localization has no entry. Two category checks sort items into
 * inventory groups.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Item
{
    public bool guiSelected = false;
    public UserItemPrefab prefab;

    public int GetLevel()
    {
        return prefab.level;
    }

    public int GetId()
    {
        return prefab.DBid;
    }

    public ITEM_CATEGORY GetCategory()
    {
        // Casts through int to map the prefab's category number onto ITEM_CATEGORY.
        return (ITEM_CATEGORY)(int)prefab.category;
    }

    public string GetName()
    {
        string text = LocalizationController.GetText(prefab.titleId);
        // When localization returns the unknown-text marker, the raw title id is shown instead, so
        // that marker never appears as a name.
        if (text == Utils.UNKNOWN_LOCALIZATION_TEXT)
            return prefab.titleId;
        return text;
    }

    public string GetItemText()
    {
        if (prefab == null)
            return string.Empty;

        string text = GetName();

        // Puts the italic name on its own line, followed by whatever prefab.GetItemText returns;
        // e.g. a name "X" gives "<i>X</i>\n" plus that text.
        string newText = string.Format("<i>{0}</i>\n", text);
        newText = string.Format("{0}{1}", newText, prefab.GetItemText());

        return newText;
    }

    public bool IsAvailable()
    {
        return true;
    }

    public int GetSrok()
    {
        return (int)prefab.duration;
    }

    public int GetPrice()
    {
        return (int)prefab.price;
    }

    public Texture2D GetItemIcon()
    {
        return null;
    }

    public bool IsInventory()
    {
        ITEM_CATEGORY category = GetCategory();

        // Six categories count as inventory; any other category returns false.
        if (category == ITEM_CATEGORY.WEAPON ||
            category == ITEM_CATEGORY.HELMET ||
            category == ITEM_CATEGORY.ITEM ||
            category == ITEM_CATEGORY.ABILITY ||
            category == ITEM_CATEGORY.HEAD_FACE ||
            category == ITEM_CATEGORY.SHIELD)
            return true;
        return false;
    }

    public bool IsReplacedInventory()
    {
        ITEM_CATEGORY category = GetCategory();

        // Only helmets and head/face items belong to this group, a subset of the inventory
        // categories.
        if (category == ITEM_CATEGORY.HELMET ||
			category == ITEM_CATEGORY.HEAD_FACE)
            return true;
        return false;
    }
}
