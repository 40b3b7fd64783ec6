/*
 * Offers the player a default sword and shield. OnShow looks up both items by fixed ids.
 * DrawWindow shows each one beside the same default weapon image, together with its name and
 * description, and one button buys both through the game controller and closes the box. The text
 * boxes are 340 pixels wide on mobile and 260 otherwise.
 */
using UnityEngine;

public class DefaultWeaponMessageBox : MessageBox {
    private const int cellWidth = 105;
    private const int cellHeight = 105;
    private Item defaultSword;
    private Item defaultShield;
    
    protected override void OnShow() {
        defaultSword = @global.gameController.GetItemById((int)ITEM_ID.FALSHION);
        defaultShield = @global.gameController.GetItemById((int)ITEM_ID.BLACK_SHIELD);
    }

    protected override void DrawWindow() {
        bool isMobile = @global.gameController.isMobile;
        GUI.skin = mainMenu.smallDefaultSkin;
        GUILayout.BeginVertical();
        GUILayout.BeginHorizontal();
        GUILayout.Label(message);
        GUILayout.EndHorizontal();
        GUILayout.Space(10);
        GUILayout.BeginHorizontal();
        GUILayout.Box(mainMenu.defaultWeaponImage, GUILayout.Width(cellWidth), GUILayout.Height(cellHeight));
        GUILayout.Box(GetSwordText(), GUILayout.Width(isMobile ? 340 : 260), GUILayout.Height(cellHeight));
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Box(mainMenu.defaultWeaponImage, GUILayout.Width(cellWidth), GUILayout.Height(cellHeight));
        GUILayout.Box(GetShieldText(), GUILayout.Width(isMobile ? 340 : 260), GUILayout.Height(cellHeight));
        GUILayout.EndHorizontal();
        GUILayout.Space(10);
        GUI.skin = mainMenu.smallGreenSkin;
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        if (GUILayout.Button(LocalizationController.GetText("MessageBox.DefaultWeapon.GetButton"))) {
            // Both purchases are requested and the box hides straight away, without waiting for a
            // result as DBBuyMessageBox does.
            mainMenu.GetGameController().BuyItem(defaultSword);
            mainMenu.GetGameController().BuyItem(defaultShield);
            mainMenu.HideMessageBox();
        }
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.Space(10);
        GUILayout.EndVertical();
    }

    /// <summary>
    /// Returns just the name when the item has no prefab; otherwise it returns the name, a newline
    /// and the prefab's item text.
    /// </summary>
    private string GetSwordText() {
        string itemName = defaultSword.GetName();
        UserItemPrefab prefab = defaultSword.prefab;
        if (prefab == null) {
            return itemName;
        }
        string itemText = string.Format("{0}\n", itemName);
        itemText = string.Format("{0}{1}", itemText, prefab.GetItemText());
        return itemText;
    }
    
    /// <summary>
    /// Builds the shield's text the same way as GetSwordText: the name alone when there is no
    /// prefab, or else the name, a newline and the prefab text.
    /// </summary>
    private string GetShieldText() {
        string itemName = defaultShield.GetName();
        UserItemPrefab prefab = defaultShield.prefab;
        if (prefab == null) {
            return itemName;
        }
        string itemText = string.Format("{0}\n", itemName);
        itemText = string.Format("{0}{1}", itemText, prefab.GetItemText());
        return itemText;
    }
}
