/*
 * Settings screen with three tabs (settings, help, support). OnBecomeActive loads the user and
 * fills the toggles and region dropdown from the user's string settings; each toggle or dropdown
 * handler writes one value back and calls UpdateSettings. SetCurrentTab shows the element group of
 * the chosen tab, disables its button, reports a screen metric and builds the help text when
 * needed. Language changes persist the choice, reload localization and relabel the region list.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class UITabSettings : UIBaseTab {
	public Text helpText;
	public Button fbShareButton;

	public Button ruPrivacyPolicy;
	public Button engPrivacyPolicy;
	
	public Button ruAbout;
	public Button engAbout;

	public Button[] tabButtons;
	public RectTransform[] tab1Elements;
	public RectTransform[] tab2Elements;
	public RectTransform[] tab3Elements;
	public RectTransform consoleButton;

	public Toggle highQualityToggle;
	public Toggle soundToggle;
	public Toggle autoAimToggle;
	public Toggle showPlayerNamesToggle;
	public Dropdown regionDropdown;
	public Text regionDropdownText;

	/// <summary>
	/// Set in OnBecomeActive; every handler that reads or writes settings needs it, so the tab must
	/// have become active first.
	/// </summary>
	private User user;
	private int currentTab = 0;
	
	public override void OnBecomeActive() {
		user = @global.gameController.GetDBUser();

		SetCurrentTab(0);

		// Any stored value other than "0" turns a toggle on, so an empty string also shows as on.
		bool highQuality = false;
		string v = user.GetSettingsValue(SETTINGS.HIGHQUALITY);
		if(v != "0") {
			highQuality = true;
		}
		highQualityToggle.isOn = highQuality;

		bool sound = false;
		v = user.GetSettingsValue(SETTINGS.SOUND);
		if(v != "0") {
			sound = true;
		}
		soundToggle.isOn = sound;
		
		bool autoAim = false;
		v = user.GetSettingsValue(SETTINGS.AUTO_AIM);
		if(v != "0") {
			autoAim = true;
		}
		autoAimToggle.isOn = autoAim;

		bool showNames = false;
		v = user.GetSettingsValue(SETTINGS.SHOW_NAMES);
		if(v != "0") {
			showNames = true;
		}
		showPlayerNamesToggle.isOn = showNames;

		UpdateRegionButton();
	}
	
	void Update() {
		CheckBackButton();
	}

	/// <summary>
	/// Reads the stored region id, with an empty value meaning 0, relabels the six options in the
	/// current language and selects that index.
	/// </summary>
	void UpdateRegionButton() {
		string r = user.GetSettingsValue(SETTINGS.REGION_ID);
		// Example: stored "3" selects option 3; the id is used directly as the option index.
		int id = string.IsNullOrEmpty(r) ? 0 : System.Convert.ToInt32(r);

		// Labels are reset on every call so they follow the current language; the dropdown needs
		// at least six options.
		regionDropdown.options[0].text = LocalizationController.GetText("Profile.PersonalData.InventoryAuto");
		regionDropdown.options[1].text = LocalizationController.GetText("Region.0");
		regionDropdown.options[2].text = LocalizationController.GetText("Region.1");
		regionDropdown.options[3].text = LocalizationController.GetText("Region.2");
		regionDropdown.options[4].text = LocalizationController.GetText("Region.3");
		regionDropdown.options[5].text = LocalizationController.GetText("Region.5");

		regionDropdown.value = id;
		regionDropdownText.text = regionDropdown.options[id].text;
	}

	public void OnOpenSettings() {
		@global.panelController.menu.PlayTabClickSound();
		SetCurrentTab(0);
	}
	
	public void OnOpenHelp() {
		@global.panelController.menu.PlayTabClickSound();
		SetCurrentTab(1);
	}

	public void OnOpenSupport() {
		@global.panelController.menu.PlayTabClickSound();
		SetCurrentTab(2);
	}

	/// <summary>
	/// Tab indexes are 0 settings, 1 help, 2 support. Each element group is active only for its own
	/// tab, and the selected tab's button is made non-interactable so it cannot be pressed again.
	/// </summary>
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

		for(int i = 0; i < tab3Elements.Length; i++) {
			tab3Elements[i].gameObject.SetActive(currentTab == 2);
		}

		if (currentTab == 0) {
			@global.gameController.SendScreenMetric("Tab.Settings.Settings");
		}
		else if(currentTab == 1) {
			@global.gameController.SendScreenMetric("Tab.Settings.Help");
			// Help text is rebuilt each time the help tab opens, so it always uses the current
			// language.
			FillHelpText();
		}
		else if(currentTab == 2) {
			@global.gameController.SendScreenMetric("Tab.Settings.Support");
		}

		// Privacy policy and about buttons exist in Russian and English copies; only the copy
		// matching the language is shown, and only on the support tab.
		bool ru = LocalizationController.GetLanguage() == LANGUAGE.RUSSIAN;
		ruPrivacyPolicy.gameObject.SetActive(currentTab == 2 && ru);
		engPrivacyPolicy.gameObject.SetActive(currentTab == 2 && !ru);

		ruAbout.gameObject.SetActive(currentTab == 2 && ru);
		engAbout.gameObject.SetActive(currentTab == 2 && !ru);

		// The console button needs both the settings tab and the game controller's showConsole
		// flag.
		consoleButton.gameObject.SetActive(currentTab == 0 && @global.gameController.showConsole);
	}
	
	public void ChangeLanguage() {
		@global.panelController.menu.PlayButtonClickSound();
		@global.messageBoxController.ShowChangeLanguage();
	}
	
	/// <summary>
	/// Id 0 selects Russian; any other id selects English. All message boxes are then hidden.
	/// </summary>
	public void SelectLanguage(int id) {
		@global.panelController.menu.PlayButtonClickSound();
		if (id == 0) {
			SetLanguage(LANGUAGE.RUSSIAN);
		}
		else {
			SetLanguage(LANGUAGE.ENGLISH);			
		}
		
		@global.messageBoxController.HideAll();
	}
	
	/// <summary>
	/// Saves the language, reloads localized texts, refreshes the menu and relabels the region
	/// options, whose labels are localized.
	/// </summary>
	private void SetLanguage(string lang){
		user.SetSettingsValueForKey(SETTINGS.LANG, lang);
		user.UpdateSettings();

		LocalizationController.Load(lang);
		@global.panelController.menu.UpdateLanguage();

		UpdateRegionButton();
	}

	public void ShowConsole() {
		@global.messageBoxController.ShowConsole();
	}

	/// <summary>
	/// Each toggle handler stores "1" or "0" and saves immediately through UpdateSettings.
	/// </summary>
	public void OnHighQualityChanged() {
		string v = highQualityToggle.isOn ? "1" : "0";
		user.SetSettingsValueForKey(SETTINGS.HIGHQUALITY, v);
		user.UpdateSettings();
	}

	public void OnSoundChanged() {
		string v = soundToggle.isOn ? "1" : "0";
		user.SetSettingsValueForKey(SETTINGS.SOUND, v);
		user.UpdateSettings();
		
		// Besides saving, sound also switches audio on or off right away.
		@global.audioController.EnableAudio(soundToggle.isOn);
	}
	
	public void OnAutoAimChanged() {
		string v = autoAimToggle.isOn ? "1" : "0";
		user.SetSettingsValueForKey(SETTINGS.AUTO_AIM, v);
		user.UpdateSettings();
	}

	public void OnShowNamesChanged() {
		string v = showPlayerNamesToggle.isOn ? "1" : "0";
		user.SetSettingsValueForKey(SETTINGS.SHOW_NAMES, v);
		user.UpdateSettings();
	}

	public void OnRegionChanged() {
		// Stores the dropdown index, e.g. "2", which UpdateRegionButton reads back as the option
		// index.
		user.SetSettingsValueForKey(SETTINGS.REGION_ID, string.Format("{0}", regionDropdown.value));
		user.UpdateSettings();
	}

	/// <summary>
	/// Builds the help text from five sections; each heading is orange italic rich text, sections
	/// are separated by a blank line and entries by single line breaks.
	/// </summary>
	private void FillHelpText() {
		string t = LocalizationController.GetText("Character");
		string text = string.Format("<color=#FF7900FF><i>{0}</i></color>", t);
		text = string.Format("{0}\n{1}", text, LocalizationController.GetText("Settings.Help.Char"));
		text = string.Format("{0}\n{1}", text, LocalizationController.GetText("Settings.Help.Health"));
		text = string.Format("{0}\n{1}", text, LocalizationController.GetText("Settings.Help.Speed"));
		text = string.Format("{0}\n{1}", text, LocalizationController.GetText("Settings.Help.Defense"));

		t = LocalizationController.GetText("Weapons");
		text = string.Format("{0}\n\n<color=#FF7900FF><i>{1}</i></color>", text, t);
		text = string.Format("{0}\n{1}", text, LocalizationController.GetText("Settings.Help.Weapons"));
		text = string.Format("{0}\n{1}", text, LocalizationController.GetText("Settings.Help.Weapons.Damage"));
		text = string.Format("{0}\n{1}", text, LocalizationController.GetText("Settings.Help.Weapons.CriticalHit"));
		text = string.Format("{0}\n{1}", text, LocalizationController.GetText("Settings.Help.Weapons2"));

		t = LocalizationController.GetText("Market.TabDefend");
		text = string.Format("{0}\n\n<color=#FF7900FF><i>{1}</i></color>", text, t);
		text = string.Format("{0}\n{1}", text, LocalizationController.GetText("Settings.Help.Helmets"));

		t = LocalizationController.GetText("Market.TabShields");
		text = string.Format("{0}\n\n<color=#FF7900FF><i>{1}</i></color>", text, t);
		text = string.Format("{0}\n{1}", text, LocalizationController.GetText("Settings.Help.Shields"));
		text = string.Format("{0}\n{1}", text, LocalizationController.GetText("Settings.Help.Shields.Health"));
		text = string.Format("{0}\n{1}", text, LocalizationController.GetText("Settings.Help.Shields.Radius"));

		t = LocalizationController.GetText("Controls");
		text = string.Format("{0}\n\n<color=#FF7900FF><i>{1}</i></color>", text, t);
		text = string.Format("{0}\n{1}", text, LocalizationController.GetText("Settings.Help.Controls"));
		text = string.Format("{0}\n{1}", text, LocalizationController.GetText("Settings.Help.Controls2"));
		text = string.Format("{0}\n{1}", text, LocalizationController.GetText("Settings.Help.Controls3"));
		text = string.Format("{0}\n{1}", text, LocalizationController.GetText("Settings.Help.Controls4"));
		text = string.Format("{0}\n{1}", text, LocalizationController.GetText("Settings.Help.Controls5"));

		helpText.text = text;
	}

	/// <summary>
	/// Each support action reports a screen metric before opening its target.
	/// </summary>
	public void OnSendEmail() {
		@global.gameController.SendScreenMetric("Tab.Settings.Support.OpenMail");
		Utils.SendEmail();
	}

	public void OnOpenPrivacyPolicy() {
		@global.gameController.SendScreenMetric("Tab.Settings.Support.OpenPrivacyPolicy");
		@global.messageBoxController.ShowPrivacyPolicy(null);
	}

	public void OnOpenCommunity() {
		// Russian users go to the VK page and others to the Facebook page, each with its own
		// metric.
		bool ru = LocalizationController.GetLanguage() == LANGUAGE.RUSSIAN;
		if (ru) {
			@global.gameController.SendScreenMetric("Tab.Settings.Support.OpenVkPage");
			Utils.OpenVk(true);
		}
		else {
			@global.gameController.SendScreenMetric("Tab.Settings.Support.OpenFacebookPage");
			Utils.OpenFacebookPage(true);
		}
	}

	public void OnRateUs() {
		@global.gameController.SendScreenMetric("Tab.Settings.Support.OpenStoreRating");
		Utils.OpenRateUs(true);
	}

	public void OnFBShare() {
	}

	public void OnOpenAbout() {
		@global.gameController.SendScreenMetric("Tab.Settings.Support.OpenAbout");
		@global.messageBoxController.ShowAbout();
	}
}
