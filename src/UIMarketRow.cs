/*
 * Market row that, on Buy, builds a localized purchase confirmation for its item and hands it,
 * with the item, to a message box.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;
using System;

public class UIMarketRow : MonoBehaviour {
	public Text description;
	public Text price;
	public Text level;
	public Text button;
	public Image itemImage;	
	/// <summary>
	/// Stays -1 until SetItemId is called; BuyItem looks the item up by this id.
	/// </summary>
	private ObscuredInt itemId = -1;

	public void SetItemId(ObscuredInt id) {
		itemId = id;
	}
	
	public void BuyItem() {
		@global.panelController.menu.PlayButtonClickSound();
		
		Item item = @global.gameController.GetItemById(itemId);
		
		string message = string.Format("{0} \"{1}\" {2} {3} {4}", 
		                               LocalizationController.GetText("Market.BuyConfirmation"),
		                               item.GetName(),
		                               LocalizationController.GetText("Market.DurationDayFor"),
		                               item.prefab.price,
		                               LocalizationController.GetText("Currency.Monets").ToLower());
		
		// With price 100 and duration 7 the text ends "... 100 <currency> <by> 7 <days>?"; with
		// duration 0 or less only "?" is appended.
		if(item.prefab.duration > 0) {
			message = string.Format("{0} {1} {2} {3}?", message, LocalizationController.GetText("Market.DurationBy"), item.prefab.duration, LocalizationController.GetText("Market.DurationDay"));
		}
		else {
			message = string.Format("{0}?", message);
		}
		
		@global.messageBoxController.ShowBuyConfirmation(message, item);
	}
}
