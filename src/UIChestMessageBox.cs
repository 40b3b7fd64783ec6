/*
 * Lists the user's items that have a free slot as a column of rows, each showing the item's text
 * and image and, when a matching ware entry exists, its end-date text. Show builds the rows and
 * sizes the content to fit them, and OnClose destroys them so the next Show starts empty.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIChestMessageBox : UIMessageBox {

	public RectTransform content;
	public GameObject rowPrefab;	
    public int slot;

	protected override void Show(){

		base.Show ();

		GameObject newRow = null;
		UIChestRow chestRow = null;
        float positionY = 0;

		ArrayList userItemsWithFreeSlot = @global.gameController.GetUserItemsWithFreeSlot ();

		for (int i = 0; i < userItemsWithFreeSlot.Count; i++){
			Item item = (Item) userItemsWithFreeSlot[i];
			newRow = (GameObject)Instantiate (rowPrefab, new Vector3 (0,positionY,0), Quaternion.identity);

			// With worldPositionStays false, the position passed to Instantiate becomes the row's
			// local offset inside content.
			newRow.transform.SetParent(content.transform, false);

			chestRow = newRow.GetComponent<UIChestRow>();
			chestRow.description.text = item.GetItemText ();
			chestRow.image.sprite = item.prefab.GetImage ();
			chestRow.item = item;
            chestRow.expiredTime.text = string.Empty;
            chestRow.chest = true;

            Sklad sklad = @global.gameController.GetWareItemById(item.GetId());
            if (sklad != null)
            {
                string dateEndText = sklad.GetDateEndText();
                chestRow.expiredTime.text = dateEndText == null ? string.Empty : dateEndText;
            }

            // Each row takes 110 units downward, so three items end at -330 and the content height
            // becomes 330.
            positionY -= 110;
		}

		@global.gameController.UpdateFontForObject (content.transform);

		content.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, Mathf.Abs(positionY));
	}

	public void OnClose(){

		UIChestRow[] rows = content.GetComponentsInChildren<UIChestRow> (true);
		
		for (int i=0;i<rows.Length;i++){
			Destroy(rows[i].gameObject);
		}

    }
}
