/*
 * Offers the purchase of an extra inventory cell when the player has none free, in one of two
 * variants chosen by buyActiveCell. OnShow caches the user, the number of active slots and both
 * cell prices from the game controller. DrawWindow then reads those cached values on every draw to
 * label the buy button and to pick the follow-up box to open.
 */
using UnityEngine;

public class OutOfFreeCellMessageBox : MessageBox
{
	/// <summary>
	/// Selects the active-cell variant; nothing in this class assigns it, so its value comes from
	/// outside.
	/// </summary>
	public bool buyActiveCell;
	private int buyCellPrice;
	private int buyActiveCellPrice;
	private User user;
	private int slotCount;

	protected override void OnShow()
	{
		user = global.gameController.GetDBUser();
		slotCount = global.gameController.GetUserInventoryActiveSlotsCount();

		Item item = global.gameController.GetBuyCellItem();
		if (item != null)
		{
			buyCellPrice = item.GetPrice();
		}

		// A price keeps its previous value, zero at first, when the matching item lookup returns
		// null.
		item = global.gameController.GetBuyActiveCellItem();
		if (item != null)
		{
			buyActiveCellPrice = item.GetPrice();
		}
	}

	protected override void DrawWindow()
	{
		GUI.skin = mainMenu.smallDefaultSkin;
		GUILayout.BeginVertical();

		GUILayout.BeginHorizontal();
		GUILayout.Label(message);
		GUILayout.EndHorizontal();

		GUILayout.Space(10);

		GUI.skin = mainMenu.smallGreenSkin;
		GUILayout.BeginHorizontal();
		string costText = string.Format("{0} {1} {2}", LocalizationController.GetText("BuyCell"), (buyActiveCell ? buyActiveCellPrice: buyCellPrice), LocalizationController.GetText("Currency.Monets").ToLower());
		// The buy button is hidden only for the active variant once 9 or more active slots exist;
		// the non-active variant always shows it.
		if (!buyActiveCell || (buyActiveCell && slotCount < 9))
		{
			if(GUILayout.Button(costText))
			{
				if (buyActiveCell)
				{
					global.gameController.SendScreenMetric("Popup.OutOfFreeCellMessageBox.BuyActiveCell");
				}
				else
				{
					global.gameController.SendScreenMetric("Popup.OutOfFreeCellMessageBox.BuyNonActiveCell");
				}
				// Money is compared with the price of the chosen variant; e.g. non-active with
				// price 100 and money 80 falls through to the out-of-money box.
				float userMoney = user.GetMoney();
				if (userMoney >= buyCellPrice && !buyActiveCell)
				{
					mainMenu.ShowBuyCellMessageBox(LocalizationController.GetText("MessageBox.BuyCell.Header"), LocalizationController.GetText("DB.Operation.ItemBuy"), 330, 220);
				}
				else if (userMoney >= buyActiveCellPrice && buyActiveCell)
				{
					mainMenu.ShowBuyActiveCellMessageBox(LocalizationController.GetText("MessageBox.BuyCell.Header"), LocalizationController.GetText("DB.Operation.ItemBuy"), 330, 220);
				}
				else
				{
					mainMenu.ShowOutOfMoneyMessageBox(LocalizationController.GetText("MessageBox.Header"), LocalizationController.GetText("DB.Item.Error14"), 310, 270);
				}
			}
		}

		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUI.skin = mainMenu.smallDefaultSkin;
		if(GUILayout.Button(LocalizationController.GetText("Button.Close"), GUILayout.Width(110)))
		{
			mainMenu.HideMessageBox();
		}
		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
	}
}
