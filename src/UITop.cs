/*
 * Leaderboard screen with three tabs (experience, kills, kills of real players) built from ratings
 * cached on the user. On activation it starts loading the rating if none is cached and shows a
 * spinner; OnRatingLoaded hides it and builds the list. Switching tabs destroys the old rows and
 * creates one row per ranked entry, highlighting the signed-in player's row and recording that
 * player's rank for the position text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class UITop : UIBaseTab {
	public RectTransform activityIndicator;
	public Button[] tabButtons;
	public Image registeredOnlyText;

	public Text yourPosition;
	public Text ratingUpdateText;

	public RectTransform content;
	public GameObject rowPrefab;

	private int currentTab = 0;
	private User user;
	/// <summary>
	/// Rank of the current player in the last built list, 0 when not found.
	/// </summary>
	private int playerPos = 0;

	public override void OnBecomeActive()
	{
		user = @global.gameController.GetDBUser();

		// With no cached rating a load starts and the spinner stays until OnRatingLoaded runs.
		if(!user.IsRatingCached()) {
			user.LoadRating();
			ShowActivityIndicator(true);
		}
		else {
			ShowActivityIndicator(false);
		}

		SetCurrentTab(0);

		bool authorized = IsUserAuthorizated();

		registeredOnlyText.gameObject.SetActive(!authorized);

		// Position and update texts need both a signed-in Parse user and a cached rating.
		bool loaded = authorized && user.IsRatingCached();
		ratingUpdateText.gameObject.SetActive(loaded);
		yourPosition.gameObject.SetActive(loaded);
	}

	void Update() {
		CheckBackButton();
	}

	private bool IsUserAuthorizated() {
		return (Parse.ParseUser.CurrentUser != null && Parse.ParseUser.CurrentUser.IsAuthenticated);
	}

	public void OnRatingLoaded() {
		ShowActivityIndicator(false);

		UpdateStats();
	}

	public void ShowActivityIndicator(bool state) {
		activityIndicator.gameObject.SetActive(state);
	}

	public override void OnBecomeInactive() {
		UnloadScrollView();
	}

	public void OnOpenTopKills() {
		@global.panelController.menu.PlayTabClickSound();
		SetCurrentTab(1);
	}

	public void OnOpenTopExp() {
		@global.panelController.menu.PlayTabClickSound();
		SetCurrentTab(0);
	}

	public void OnOpenTopRealKills() {
		@global.panelController.menu.PlayTabClickSound();
		SetCurrentTab(2);
	}

	private void SetCurrentTab(int tab) {
		currentTab = tab;
		
		for(int i = 0; i < tabButtons.Length; i++){
			tabButtons[i].interactable = !(i == tab);
		}
		
		// Tab 0 is reported as Exp and tab 1 as Kills, as OnOpenTopExp and OnOpenTopKills open them.
		if (currentTab == 0) {
			@global.gameController.SendScreenMetric("Tab.Rating.Exp");
		}
		else if(currentTab == 1) {
			@global.gameController.SendScreenMetric("Tab.Rating.Kills");
		}
		else if(currentTab == 2) {
			@global.gameController.SendScreenMetric("Tab.Rating.RealKills");
		}

		UpdateStats();
	}

	private void UpdateStats() {
		// The experience rating serves as the loaded check for all tabs; if it is null or empty
		// nothing is rebuilt.
		if(user.GetExpRating() == null || user.GetExpRating().Count == 0) {
			return;
		}

		UnloadScrollView();

		if(currentTab == 0) {
			CreateTopForRatingList(user.GetExpRating());
		}
		else if(currentTab == 1) {
			CreateTopForRatingList(user.GetKillsRating());
		}
		else if(currentTab == 2) {
			CreateTopForRatingList(user.GetRealKillsRating());
		}

		bool authorized = IsUserAuthorizated();

		yourPosition.gameObject.SetActive(authorized);
		ratingUpdateText.gameObject.SetActive(authorized);

		// If the player's row was not found the text reads "> N", N being the exp rating's entry
		// count, e.g. "> 100".
		string pos = string.Format ("> {0}", user.GetExpRating ().Count);
		if (playerPos > 0) {
			pos = string.Format ("{0}", playerPos);
		}

		yourPosition.text = string.Format("{0}: {1}", LocalizationController.GetText("Statistics.YourPosition"), pos);
	}

	/// <summary>
	/// Each entry is a dictionary; entries without a nickname are skipped and don't use a rank, so
	/// ranks stay consecutive among shown rows. Rows step down 50 units and the content height
	/// matches their total.
	/// </summary>
	private void CreateTopForRatingList(IList<object> list) {
		GameObject newRow = null;
		UIRatingRow row;
		
		float pos = 0;
		playerPos = 0;

		int position = 1;

		for(int i = 0; i < list.Count; i++) {
			IDictionary<string, object> user = (IDictionary<string, object>)list[i];

			string nick = string.Empty;
			if(user.ContainsKey("nickname")) {
				nick = user["nickname"].ToString();
			}
			if(string.IsNullOrEmpty(nick)) {
				continue;
			}

			newRow = (GameObject) Instantiate(rowPrefab, new Vector3(0, pos, 0), Quaternion.identity);
			newRow.transform.SetParent(content.transform, false);
		
			row = newRow.GetComponent<UIRatingRow>();
			row.background.gameObject.SetActive(false);

			int kills = 0;
			int deaths = 0;

			row.nick.text = string.Format ("{0}. {1}", position, nick);

			if(user.ContainsKey("kills")) {
				kills = System.Convert.ToInt32(user["kills"]);
				row.kills.text = string.Format ("{0}", kills);
			}
			
			if(user.ContainsKey("deaths")) {
				deaths = System.Convert.ToInt32(user["deaths"]);
				row.deaths.text = string.Format ("{0}", deaths);
			}

			if(user.ContainsKey("exp")) {
				row.exp.text = string.Format ("{0}", user["exp"]);
			}

			if(user.ContainsKey("realkills")) {
				row.realPlayersKills.text = string.Format ("{0}", user["realkills"]);
			}

			row.vip.gameObject.SetActive(false);
			// A VIP badge shows only if vipdate parses and is later than the server time; parse
			// failures are logged and treated as no VIP.
			if(user.ContainsKey("vipdate")) {
				DateTime date = DateTime.MinValue;
				string vipdate = string.Format ("{0}", user["vipdate"]);
				if(!string.IsNullOrEmpty(vipdate)) {
					try{
						date = DateTime.Parse(vipdate);
					}
					catch(System.Exception e){
						Debug.LogError("Invalid vip date: "+e.Message);
						date = DateTime.MinValue;
					}
					if(date != DateTime.MinValue && date > this.user.GetServerDateTime()) {
						row.vip.gameObject.SetActive(true);
					}
				}
			}

			// The row belongs to the player when its userId equals the signed-in Parse user's
			// ObjectId.
			if(user.ContainsKey("userId") && IsUserAuthorizated() && Parse.ParseUser.CurrentUser.ObjectId == string.Format ("{0}", user["userId"])) {
				// The stored position is the rank number shown on the row.
				playerPos = position;
				row.background.gameObject.SetActive(true);
			}

			float fkills = System.Convert.ToSingle(kills);
			float fdeaths = System.Convert.ToSingle(deaths);
			
			// Kill/death ratio truncated to two decimals: 7 kills and 3 deaths give 2.333...,
			// times 100 is 233, so 2.33; zero deaths give 0.
			float kd = deaths > 0 ? fkills / fdeaths : 0;
			if(kd > 0) {
				kd = (int) (kd*100.0f)/100.0f;
			}

			row.kd.text = string.Format("{0}", kd);

			pos -= 50;
			position++;
		}
		
		@global.gameController.UpdateFontForObject(content.transform);
		content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Abs(pos));
	}

	public void UnloadScrollView() {
		// Includes inactive rows so every rating row is destroyed.
		UIRatingRow[] rows = content.GetComponentsInChildren<UIRatingRow>(true);
		
		for(int i=0; i<rows.Length; i++){
			Destroy(rows[i].gameObject);
		}
	}
}
