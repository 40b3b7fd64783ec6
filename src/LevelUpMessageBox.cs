/*
 * Shows the items that the player's current level makes available. OnShow fetches the item list
 * for that level and queues the image of each available item for loading. DrawWindow repeats the
 * same lookup and filter every frame and draws each item as an icon beside its name and
 * description in a 470-pixel scroll view. In both places, entries whose item is missing or not
 * available are skipped.
 */
using System.Collections;
using UnityEngine;

public class LevelUpMessageBox : MessageBox {
    private const int cellWidth = 105;
    private const int cellHeight = 105;
    private ArrayList newItems;
    private Vector2 itemsScrollPos;
    
    protected override void OnShow() {
        int level = (int)@global.gameController.GetUserLevel();
        newItems = @global.gameController.GetItemsByLevel(level);
        for (int i = 0; i < newItems.Count; i++) {
            // Each list entry must be a UserItemPrefab, because the cast throws otherwise.
            UserItemPrefab itemData = ((UserItemPrefab)newItems[i]);
            // The list holds prefab data, so the Item itself is looked up by DBid for the
            // availability check.
            Item item = @global.gameController.GetItemById(itemData.DBid);
            if (item == null || !item.IsAvailable()) {
                continue;
            }
            mainMenu.AddItemForLoadingImage(item);
        }
    }

    protected override void DrawWindow() {
        GUI.skin = mainMenu.smallDefaultSkin;
        GUILayout.BeginVertical();
        GUILayout.BeginHorizontal();
        GUILayout.Label(message);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label(LocalizationController.GetText("MessageBox.LevelUp.Items"));
        GUILayout.EndHorizontal();
        GUILayout.Space(10);
        GUI.skin = mainMenu.tableSkin;
        itemsScrollPos = GUILayout.BeginScrollView(itemsScrollPos, GUILayout.Width(470));
        for (int i = 0; i < newItems.Count; i++) {
            UserItemPrefab itemData = ((UserItemPrefab)newItems[i]);
            Item item = @global.gameController.GetItemById(itemData.DBid);
            if (item == null || !item.IsAvailable()) {
                continue;
            }
            GUILayout.BeginHorizontal();
            GUILayout.Box(item.GetItemIcon(), GUILayout.Width(cellWidth), GUILayout.Height(cellHeight));
            // The 105-pixel icon and the 330-pixel text box make each row 435 pixels wide, inside
            // the 470-pixel scroll view.
            GUILayout.Box(GetItemText(item, itemData), GUILayout.Width(330), GUILayout.Height(cellHeight));
            GUILayout.EndHorizontal();
        }
        GUILayout.EndScrollView();
        itemsScrollPos = Utils.ScrollUpdate(itemsScrollPos);
        GUILayout.Space(10);
        GUILayout.FlexibleSpace();
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUI.skin = mainMenu.smallDefaultSkin;
        if (GUILayout.Button(LocalizationController.GetText("Button.Close"), GUILayout.Width(110))) {
            mainMenu.HideMessageBox();
        }
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();
    }

    /// <summary>
    /// Returns only the item's name when no prefab data is given; otherwise it returns the name, a
    /// newline and the prefab's item text.
    /// </summary>
    private string GetItemText(Item item, UserItemPrefab itemData) {
        string itemName = item.GetName();
        if (itemData == null) {
            return itemName;
        }
        string itemText = string.Format("{0}\n", itemName);
        itemText = string.Format("{0}{1}", itemText, itemData.GetItemText());
        return itemText;
    }
}
