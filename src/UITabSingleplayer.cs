/*
 * Singleplayer screen with a quests tab and a freeplay tab. On activation it re-enables the
 * freeplay button, fills game-mode and bot-count dropdowns from the network controller, shows
 * experience, level and coins, and builds the quest list; on deactivation the rows are destroyed
 * so the next activation starts clean. Dropdown handlers write straight back to the network
 * controller, and the freeplay tab shows the selected arena.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class UITabSingleplayer : UIBaseTab {
	public RectTransform questContent;
	public GameObject questRowPrefab;

	public Text singleQuestHelp;
	public Text singleQuestSuccessHelp;

	public Button[] tabButtons;
	public RectTransform[] tab1Elements;
	public RectTransform[] tab2Elements;

	public Dropdown gameModeDropdown;
	public Text gameModeDropdownText;

	public Dropdown maxBotsDropdown;
	public Text maxBotsDropdownText;

	public Text userExpierienceText;
	public Text useLevelText;
	public Text coinsText;

	public Button freeplayStartButton;
	public Image arenaImage;
	public Text arenaText;
	
	private int currentTab = 0;

	public override void OnBecomeActive() {
		freeplayStartButton.interactable = true;

		SetCurrentTab(0);

		// Labels come from keys GameMode.0, GameMode.1 and so on by option index, so the dropdown
		// index equals the GAME_MODE value.
		for(int i = 0; i < gameModeDropdown.options.Count; i++){
			gameModeDropdown.options[i].text = LocalizationController.GetText("GameMode."+i);
		}
		gameModeDropdown.value = (int) @global.networkController.gameMode;
		gameModeDropdownText.text = LocalizationController.GetText("GameMode."+(int)@global.networkController.gameMode);
		
		// botCount is 1-based while the dropdown is 0-based; a zero count is raised to 1 so the
		// dropdown value never becomes -1.
		if(@global.networkController.botCount == 0) {
			@global.networkController.botCount = 1;
		}

		for(int i = 0; i < maxBotsDropdown.options.Count; i++){
			maxBotsDropdown.options[i].text = string.Format("{0}", i+1);
		}
		maxBotsDropdown.value = @global.networkController.botCount-1;
		maxBotsDropdownText.text = string.Format("{0}", @global.networkController.botCount);

		User player = @global.gameController.GetDBUser();
		int level = (int) @global.gameController.GetUserLevel();
		// Shows current experience against the amount needed for the next level.
		userExpierienceText.text = string.Format("{0}: {1}/{2}", 
		                                         LocalizationController.GetText("MainMenu.Exp"),
		                                         @global.gameController.GetDBUser().GetExpirience(),
		                                         @global.gameController.GetExpirienceByLevel(level+1));
		useLevelText.text = string.Format("{0}", level);

		int coins = player.GetMoney();
		coinsText.text = string.Format("{0}: {1}", LocalizationController.GetText("Currency.Monets"), coins);

		CreateQuests();
	}

	public override void OnBecomeInactive() {
		UnloadScrollView();
	}
	
	void Update() {
		CheckBackButton();
	}
	
	public void OnOpenQuestsTab() {
		@global.panelController.menu.PlayTabClickSound();
		SetCurrentTab(0);
	}
	
	public void OnOpenFreeplayTab() {
		@global.panelController.menu.PlayTabClickSound();
		SetCurrentTab(1);
	}

	private void SetCurrentTab(int tab) {
		currentTab = tab;
		
		for(int i = 0; i < tabButtons.Length; i++){
			tabButtons[i].interactable = !(i == tab);
		}
		
		for(int i = 0; i < tab1Elements.Length; i++) {
			tab1Elements[i].gameObject.SetActive(currentTab == 0);
		}
		
		for(int i = 0; i < tab2Elements.Length; i++) {
			tab2Elements[i].gameObject.SetActive(currentTab == 1);
		}

		// The quest help and quest-complete help texts swap on whether all quests are finished.
		bool finished = @global.gameController.IsAllQuestsFinished();
		singleQuestHelp.transform.gameObject.SetActive(!finished);
		singleQuestSuccessHelp.transform.gameObject.SetActive(finished);

		if (currentTab == 0) {
			@global.gameController.SendScreenMetric("Tab.Singleplayer.Quests");
		}
		else if(currentTab == 1) {
			@global.gameController.SendScreenMetric("Tab.Singleplayer.Freeplay");
			UpdateArenas();
		}
    }

	/// <summary>
	/// Adds one row per unfinished quest sharing the level of the first unfinished quest found;
	/// finished quests and other levels get no row. Rows step down 128 units and the content height
	/// becomes the total, e.g. 3 rows give 384.
	/// </summary>
	private void CreateQuests() {
		GameObject newRow = null;
		UIQuestRow row;
		int currentLevel = 0;
		float pos = 0;
		
		foreach(Quest quest in @global.gameController.GetQuests()) {

			bool finished = quest.IsFinished();

			// && binds before ||: a quest passes if no level is fixed yet (currentLevel 0) or its
			// level equals the fixed one. Example: levels 1 (finished), 1, 2 give one row, for the
			// second quest. A level-0 quest leaves currentLevel at 0, so the next quest passes
			// whatever its level.
			if(currentLevel == (int) quest.level && currentLevel != 0 || currentLevel == 0) {
				if(!finished) {
					currentLevel = (int) quest.level;

					newRow = (GameObject) Instantiate(questRowPrefab, new Vector3(0, pos, 0), Quaternion.identity);
					newRow.transform.SetParent(questContent.transform, false);
					row = newRow.GetComponent<UIQuestRow>();
					row.title.text = quest.GetTitle();
					row.description.text = quest.GetDescription();
					
					// Without a registered sprite the prefab's image is kept.
					Sprite image = QuestImage.GetImageByType(quest.image);
					if(image != null) {
						row.image.sprite = image;
					}
					
					row.level.text = string.Format("{0}: {1}", LocalizationController.GetText("Level"), quest.level);
					row.quest = quest;
					
					row.award.text = string.Format("{0}: {1} {2}", LocalizationController.GetText("Award"), quest.award, LocalizationController.GetText("Currency.Monets"));
					
					row.startButton.interactable = !finished;
					
					pos -= 128.0f;
				}
			}
		}
		
		@global.gameController.UpdateFontForObject(questContent.transform);
		questContent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Abs(pos));
	}

	public void OnGameModeChanged() {
		@global.networkController.gameMode = (GAME_MODE)gameModeDropdown.value;
	}

	/// <summary>
	/// Dropdown index 0 means one bot.
	/// </summary>
	public void OnMaxBotsChanged() {
		@global.networkController.botCount = maxBotsDropdown.value+1;
	}
	
	public void OnFreeplayStart() {
		@global.panelController.menu.PlayButtonClickSound();

		if(!@global.gameController.IsPlayerCanStartLevel()) {
			return;
		}

		// Disabled before starting so another tap cannot start freeplay twice; OnBecomeActive
		// enables it again.
		freeplayStartButton.interactable = false;
		@global.gameController.SendScreenMetric("Singleplayer.StartFreeplay");
		@global.gameController.StartFreeplay(); 
	}
	
	public void UnloadScrollView() {
		// Includes inactive rows so all are destroyed.
		UIQuestRow[] rows = questContent.GetComponentsInChildren<UIQuestRow>(true);
	
		for(int i=0; i<rows.Length; i++){
			Destroy(rows[i].gameObject);
		}
	}

	/// <summary>
	/// Shows the selected arena's preview image and localized name; also run whenever the freeplay
	/// tab opens.
	/// </summary>
	public void UpdateArenas() {
		Arena arena = @global.gameController.GetSelectedArena();
		
		arenaImage.sprite = arena.previewImage;
		arenaText.text = arena.GetLocalizedName ();
	}
}
