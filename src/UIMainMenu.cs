/*
 * Shows a splash screen from Awake until content has loaded and no arena load or banner step is in
 * progress, then runs a queue of start-up popups one at a time. Each popup check either shows a
 * box wired to onCloseMessageBoxEvent, which advances the queue, or returns false so the queue
 * advances at once. The menu also passes language changes, fight-list updates and exit cleanup to
 * other panels. Its button handlers play the click sound and send screen metrics.
 */
using UnityEngine;
using UnityEngine.Events;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using System.Collections.Generic;

public class UIMainMenu : UIMenuBase {
	public Splashscreen splashScreen;
	private Queue popupQueue = new Queue();
	private UnityEvent onCloseMessageBoxEvent = new UnityEvent();
	
	private void Awake() {
		ShowSplashScreen(true);
		// Boxes given onCloseMessageBoxEvent advance the popup queue through this listener
		// whenever the event is invoked.
		onCloseMessageBoxEvent.AddListener(FinishPopupQueue);
	}
	
	private void Start() {
		@global.gameController.UpdateFontForObject(transform.root.transform);
		
		// Fix for old clients
		if (@global.gameController.GetUserItemsList().Count <= 0) {
			@global.gameController.GetDBUser().AddDefaltInventory();
		}

		@global.gameController.CheckUserExpiredItems();
		@global.gameController.CheckWarehouseExpiredItems();

		ShowPopupAtStart();
	}
	
	private void Update() {
		// Checked every frame. The splash is hidden only while it is still active, content is
		// loaded, and the level sync state is neither arena loading nor banner.
		if (splashScreen.gameObject.activeSelf && @global.gameController.IsContentLoaded() && @global.gameController.GetLevelSyncState() != LoadLevelState.LoadArenaLevel && @global.gameController.GetLevelSyncState() != LoadLevelState.ShowBanner) {
			ShowSplashScreen(false);
		}
	}
	
	public override void ShowSplashScreen(Boolean state) {
		splashScreen.gameObject.SetActive(state);
		// Russian shows the Russian text; every other language shows the English one.
		Boolean isRussian = (LocalizationController.GetLanguage() == LANGUAGE.RUSSIAN);
		splashScreen.textRus.gameObject.SetActive(isRussian);
		splashScreen.textEng.gameObject.SetActive(!isRussian);
	}
	
	public override void UpdateLanguage() {
		// Disconnects Photon, then relocalizes. The search includes inactive objects, so hidden
		// panels get the new language and font too.
		PhotonNetwork.Disconnect();
		UILocalizedText[] objs = transform.root.GetComponentsInChildren<UILocalizedText>(true);
		
		@global.gameController.UpdateFontForObject(transform.root.transform);
		
		for (int i = 0; i < objs.Length; i++) {
			objs[i].UpdateTextLocalization();
		}
	}
	
	public override void HideMessageBox() {
		@global.messageBoxController.HideAll();
	}
	
	public override void SetMessageBoxResult(DBError result, String errorPrefix, int newHeight) {
		// Only errors show a box. The text key is errorPrefix followed by the numeric error code,
		// e.g. prefix "DB.Item.Error" and code 14 give "DB.Item.Error14".
		if (result != DBError.None) {
			@global.messageBoxController.ShowBuySuccess(LocalizationController.GetText("MessageBox.Header"), LocalizationController.GetText(errorPrefix + (int)result));
		}
	}
	
	public override Boolean ShowLevelUp() {
		// Check for level up
		User user = @global.gameController.GetDBUser();
		int oldLevel = user.GetSettingsValueAsInt(METRIC.STATS_PLAYER_LEVEL);
		int playerLevel = (int)@global.gameController.GetUserLevel();
		// Level 1 never triggers. The popup shows only when the level exceeds the stored one; e.g.
		// stored 4 and current 6 shows once and stores 6.
		if ((playerLevel > 1) &&  (playerLevel > oldLevel)) {
			
			@global.gameController.SendScreenMetric("Popup.LevelUp");
			
			user.SetSettingsValueForKey(METRIC.STATS_PLAYER_LEVEL, String.Format("{0}", playerLevel));
			user.UpdateSettings();
			
			// Check new items
			ArrayList list = @global.gameController.GetItemsByLevel(playerLevel);
			// If the new level has items, the level-up sound and item box are used, otherwise a
			// plain text box; both pass the close event that advances the queue.
			if (list.Count > 0) {
				@global.panelController.menu.PlayLevelUpSound();
				@global.messageBoxController.ShowLevelUp(onCloseMessageBoxEvent);
			} else {
				@global.messageBoxController.ShowStandart(LocalizationController.GetText("MessageBox.LevelUp.Header"), LocalizationController.GetText("MessageBox.LevelUp.Text"), onCloseMessageBoxEvent);
			}
			return true;
		}
		return false;
	}
	
	private Boolean ShowUpdateApp() {
		// Shows only when the stored force-update flag is set and the local version, converted to
		// an integer, is below the stored server version.
		ObscuredBool showUpdateMessageBox = ObscuredPrefs.GetBool("HeroForceUpdate");
		if (showUpdateMessageBox) {
			int serverVersion = ObscuredPrefs.GetInt("HeroServerGameVersion");
			int localVersion = Convert.ToInt32(@global.gameController.version);
			
			if (localVersion < serverVersion) {
				@global.messageBoxController.ShowForceAppUpdate();
				return true;
			}
		}
		return false;
	}
	
	public override void UpdateFightsList() {
		@global.panelController.multiplayer.SendMessage("UpdateFightList", SendMessageOptions.DontRequireReceiver);
	}
	
	public override void Exit() {
		QuestImage.Clear();
		@global.panelController.multiplayer.SendMessage("UnloadScrollView", SendMessageOptions.DontRequireReceiver);
		@global.panelController.singleplayer.SendMessage("UnloadScrollView", SendMessageOptions.DontRequireReceiver);
	}
	
	public void ShowPopupAtStart() {
		// Popups in queue
		popupQueue.Enqueue(POPUP.FORCE_UPDATE);
		popupQueue.Enqueue(POPUP.LEVEL_UP);
		popupQueue.Enqueue(POPUP.NETWORK_ERROR);
		
		popupQueue.Enqueue(POPUP.SOCIAL_INVITE);
		popupQueue.Enqueue(POPUP.RATE_US);
		
		PopupQueueUpdate();
	}
	
	private void PopupQueueUpdate() {
		if (popupQueue.Count > 0) {
			// Peek keeps the current popup at the head until FinishPopupQueue removes it; an
			// unknown id is logged and removed.
			string currentPopup = (string)popupQueue.Peek();
			if (currentPopup == POPUP.SOCIAL_INVITE) {
				if (!ShowSocialInvite()) {
					FinishPopupQueue();
				}
			} else if (currentPopup == POPUP.FORCE_UPDATE) {
				if (!ShowUpdateApp()) {
					FinishPopupQueue();
				}
			} else if (currentPopup == POPUP.LEVEL_UP) {
				if (!ShowLevelUp()) {
					FinishPopupQueue();
				}
			} else if (currentPopup == POPUP.RATE_US) {
				if (!ShowRateUs()) {
					FinishPopupQueue();
				}
			} else if (currentPopup == POPUP.NETWORK_ERROR) {
				if (!ShowNetworkError()) {
					FinishPopupQueue();
				}
			} else {
				Debug.LogError("Unknown popup id: " + currentPopup);
				popupQueue.Dequeue();
			}
		}
	}
	
	public void FinishPopupQueue() {
		// The guard makes a call on an empty queue harmless, e.g. a close event after the last
		// popup, since PopupQueueUpdate then finds nothing.
		if (popupQueue.Count > 0) {
			popupQueue.Dequeue();
		}
		
		PopupQueueUpdate();
	}
	
	private Boolean ShowSocialInvite() {
		// Check ONLY for event user
		User user = @global.gameController.GetDBUser();
		int popupCount = user.GetSettingsValueAsInt(METRIC.SOCIAL_INVITE);
		// Shown at most once, and only after more than 15 runs, because the counter is incremented
		// before the box is shown.
		if (popupCount > 0) {
			return false;
		}
		
		// Check run counter
		int runCount = user.GetSettingsValueAsInt(METRIC.STATS_RUN_COUNTER);
		if (runCount <= 15) {
			return false;
		}
		
		// Show event
		user.IncrementSettingsValueForKey(METRIC.SOCIAL_INVITE);
		user.UpdateSettings();
		
		@global.messageBoxController.ShowSocialInvite(onCloseMessageBoxEvent);
		
		return true;
	}
	
	private Boolean ShowRateUs() {
		// Check ONLY for event user
		User user = @global.gameController.GetDBUser();
		int popupCount = user.GetSettingsValueAsInt(METRIC.RATE_US);
		if (popupCount > 0) {
			return false;
		}
		
		// Check run counter
		int runCount = user.GetSettingsValueAsInt(METRIC.STATS_RUN_COUNTER);
		// Same one-time rule as the social invite, but after more than 5 runs.
		if (runCount <= 5) {
			return false;
		}
		
		// Show event
		user.IncrementSettingsValueForKey(METRIC.RATE_US);
		user.UpdateSettings();
		
		@global.messageBoxController.ShowRateUs(onCloseMessageBoxEvent);
		
		return true;
	}
	
	private Boolean ShowNetworkError() {
		if (String.IsNullOrEmpty(@global.networkController.connectionErrorString)) {
			return false;
		}
		
		String networkError = String.Format("{0} {1}", LocalizationController.GetText("Connection.Status"), @global.networkController.connectionErrorString);
		@global.messageBoxController.ShowStandart(LocalizationController.GetText("MessageBox.Header"), networkError, onCloseMessageBoxEvent);
		// The error string is cleared after it is shown, so the same error is not shown again.
		@global.networkController.connectionErrorString = String.Empty;
		return true;
	}
	
	// Button events
	public void OnRateUs() {
		@global.panelController.menu.PlayButtonClickSound();
		@global.gameController.SendScreenMetric("RateUs.MessageBox.OpenStoreRating");
		Utils.OpenRateUs(false);
	}
	
	/// <summary>
	/// Only plays the click sound and sends a metric; nothing else is opened.
	/// </summary>
	public void OnFBShare() {
		@global.panelController.menu.PlayButtonClickSound();
		@global.gameController.SendScreenMetric("SocialInvite.MessageBox.OpenFacebookShare");
	}
	
	public void OnOpenVK() {
		@global.panelController.menu.PlayButtonClickSound();
		@global.gameController.SendScreenMetric("SocialInvite.MessageBox.OpenVkPage");
		Utils.OpenVk(false);
	}
	
	public void OnOpenFacebook() {
		@global.panelController.menu.PlayButtonClickSound();
		@global.gameController.SendScreenMetric("SocialInvite.MessageBox.OpenFacebookPage");
		Utils.OpenFacebookPage(false);
	}
}
