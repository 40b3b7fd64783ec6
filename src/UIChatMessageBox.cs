/*
 * Battle chat box that lists the level controller's queued chat messages in its text rows and
 * sends typed messages. Show hides every row first, then reveals one row per message in queue
 * order, up to the number of rows.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class UIChatMessageBox : UIMessageBox {
	public InputField messageInput;
	public Text[] chatMessages;
	
	protected override void Show() {
		base.Show();
		
		for (int i = 0; i < chatMessages.Length; i++) {
			chatMessages[i].gameObject.SetActive(false);
		}
		
		UpdateStatusTextUI();
	}
	
	public void UpdateStatusTextUI() {
		if (@global.gameController.GetLevelController() == null) {
			return;
		}
		
		Queue messages = @global.gameController.GetLevelController().GetChatMessages();
		
		int index = 0;
		foreach (StatusText cell in messages) {
			String text = cell.text;
			// Messages past the last row are skipped, because index only advances when a row is
			// written.
			if (index < chatMessages.Length) {
				chatMessages[index].text = text;
				chatMessages[index].color = cell.color;
				chatMessages[index].gameObject.SetActive(true);
				
				index++;
			}
		}
	}
	
	public void OnSend() {
		if (@global.gameController.GetLevelController() != null) {
			@global.gameController.GetLevelController().PlayButtonClickSound();
		}
		
		// Empty input sends nothing, though the click sound has already played by this point.
		if (String.IsNullOrEmpty(messageInput.text)) {
			return;
		}
		
		String cleanText = LocalizationController.ValidateChatMessage(messageInput.text);
		// The text is passed through ValidateChatMessage before sending, and the input is cleared
		// only after the send.
		@global.gameController.GetLevelController().SendChatMessage(cleanText);
		messageInput.text = String.Empty;
	}
	
	public override void Close() {
		base.Close();
		
		// Closing shows the ad banner only when the current player is dead.
		if (@global.gameController.GetLevelController() != null && @global.gameController.GetLevelController().GetCurrentPlayer() != null && @global.gameController.GetLevelController().GetCurrentPlayer().IsDead()) {
			@global.gameController.ShowAdsBanner(true);
		}
	}
}
