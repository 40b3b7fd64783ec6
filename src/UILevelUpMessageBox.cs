/*
 * Lists the items tied to the user's current level as a column of rows, with a button that closes
 * every box and opens the market. Show builds the rows and sizes the content, and OnClose destroys
 * them so the next Show starts empty.
 */
using UnityEngine;
using System.Collections;

public class UILevelUpMessageBox : UIMessageBox {
	
	public RectTransform content;
	public GameObject rowPrefab;

    protected override void Show()
    {
        base.Show();

        GameObject newRow = null;
        UIChestRow chestRow = null;
        float positionY = 0;

        int level = (int)@global.gameController.GetUserLevel();
        ArrayList itemsArray = @global.gameController.GetItemsByLevel(level);

        for (int i = 0; i < itemsArray.Count; i++)
        {
            UserItemPrefab userItemPrefab = (UserItemPrefab)itemsArray[i];
            Item item = @global.gameController.GetItemById(userItemPrefab.DBid);
            // Entries with no matching item, or whose item is unavailable, are skipped without
            // moving positionY, so the shown rows stay contiguous.
            if (item == null || !item.IsAvailable())
            {
                continue;
            }

            newRow = (GameObject)Instantiate(rowPrefab, new Vector3(0, positionY, 0), Quaternion.identity);

            newRow.transform.SetParent(content.transform, false);

            chestRow = newRow.GetComponent<UIChestRow>();
            chestRow.description.text = item.GetItemText();
            chestRow.image.sprite = item.prefab.GetImage();
            chestRow.item = item;
            chestRow.expiredTime.text = string.Empty;

            // Each shown row takes 110 units, so the content height is 110 times the number of
            // rows actually built.
            positionY -= 110;
        }

        @global.gameController.UpdateFontForObject(content.transform);

        content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Abs(positionY));
    }

    public void OnOpenMarket()
    {
        @global.panelController.menu.PlayPanelClickSound();
        @global.messageBoxController.HideAll();
        @global.panelController.OpenMarket();
    }

    public void OnClose()
    {
        UIChestRow[] rows = content.GetComponentsInChildren<UIChestRow>(true);

        for (int i = 0; i < rows.Length; i++)
        {
            Destroy(rows[i].gameObject);
        }

    }
}
