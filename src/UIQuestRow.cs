/*
 * Start handler for one quest row: it checks the player may start a level and meets the quest's
 * level, then starts the quest.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;
using System;

public class UIQuestRow : MonoBehaviour {
	public Image image;
	public Text title;
	public Text description;
	public Text level;
	public Text award;
	public Button startButton;

	[NonSerialized]
	public Quest quest;
	
	public void OnQuestStart() {
		@global.panelController.menu.PlayButtonClickSound();

		if(!@global.gameController.IsPlayerCanStartLevel()) {
			return;
		}
		
		User player = @global.gameController.GetDBUser();
		ObscuredInt score = @global.gameController.GetUserLevel();

		// Below the required level, VIP players get the plain message and others a variant
		// offering VIP.
		if(score < quest.level) {
			if(player.IsVip()) {
				@global.messageBoxController.ShowOutOfLevel();
			}
			else{
				@global.messageBoxController.ShowOutOfLevelWithVip();
			}
			return;
		}

		// Training quests skip the IsPlayerReady check; the button is disabled first so further
		// presses do nothing.
		if(quest.type == QUEST_TYPE.TRANING) {
			startButton.interactable = false;
			@global.gameController.SendScreenMetric("Singleplayer.StartTraning");
			@global.gameController.StartQuest(quest);
		}
		else if(quest.IsPlayerReady()) {
			startButton.interactable = false;
			@global.gameController.SendScreenMetric("Singleplayer.StartQuest");
			@global.gameController.StartQuest(quest);
		}
	}
}
