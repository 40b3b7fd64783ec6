/*
 * Draws the fights tab: a Unity IMGUI window that shows the Photon connection state, buttons to
 * create a fight or start training, and a scrollable list of rooms to join. UpdateFightsList
 * rebuilds fightsList and the two room counters from PhotonNetwork.GetRoomList, wraps each open
 * room in a UserHostData and sorts the list by dateTime. WindowGUI only reads that list on each
 * GUI pass and runs the join checks when a row's button is clicked. If the filters leave no open
 * room, one placeholder entry marked isFake is added, and choosing it starts a fake fight instead
 * of joining a room.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;

public class TabFights : BaseTab {

	/// <summary>
	/// Id handed to GUI.Window; IMGUI tells windows apart by this id.
	/// </summary>
	private int windowId = 9004;
	/// <summary>
	/// Holds the UserHostData rows, latest dateTime first. It is empty only before the first
	/// UpdateFightsList call, because that method adds a placeholder whenever no real room
	/// qualifies.
	/// </summary>
	private ArrayList fightsList = new ArrayList();
	private Vector2 scrollPos;
	public Texture2D lockTexture;
	public Texture2D abilityTexture;
	public Texture2D favoriteTexture;
	
	public GUISkin checkboxAbility;
    public GUISkin checkboxLock;

	/// <summary>
	/// When false, UpdateFightsList skips rooms that have abilities turned on; lockFilterOn does
	/// the same for rooms with a non-blank password.
	/// </summary>
	private bool abilityFilterOn = true;
	private bool lockFilterOn = true;
	
	/// <summary>
	/// Both counters are reset and refilled by UpdateFightsList. roomCount takes every room that
	/// passes the hidden, password and ability filters, full or not. fullRoomCount takes only the
	/// full ones among them.
	/// </summary>
	private int fullRoomCount;
	private int roomCount;
	private GUIStyle bigFont = new GUIStyle();
	/// <summary>
	/// Animated suffix for the waiting label; searchFightsDotsTime is the Time.time at which it
	/// next grows.
	/// </summary>
	private string searchFightsDots = string.Empty;
	private float searchFightsDotsTime;
	
	/// <summary>
	/// Sentinel date parsed with the invariant culture. A row keeps it when its room has no usable
	/// fightUpTime, or one older than 24 hours; only rows whose date differs from it get the
	/// favorite icon.
	/// </summary>
	private string minTime = "1/1/1900 12:00:00 AM";
	
	/// <summary>
	/// Sorts rows by dateTime, newest first: a later x returns -1 so it goes ahead, which leaves
	/// sentinel-dated rows at the end.
	/// </summary>
	public class SortItemsByDateTime : IComparer {
		int IComparer.Compare(System.Object obj1, System.Object obj2 ) {
			DateTime x = ((UserHostData)obj1).dateTime;
			DateTime y = ((UserHostData)obj2).dateTime;
			if (x > y)
				return -1;
			else if (x < y)
				return 1;
			else
				return 0;
		}
	}
	
	protected override void Init()
	{
		base.Init();
		// Style for the large centred "searching" label drawn while the list is empty.
		bigFont.fontSize = 18;
		bigFont.alignment = TextAnchor.MiddleCenter;
		bigFont.normal.textColor = Color.white;	
	}
	
	public override void DrawGUI() {
		// Blocked users get no window at all.
		if (user.IsBlocked()) {
			return;
		}
		GUI.Window(windowId, windowRect, WindowGUI, LocalizationController.GetText("Fights.Header"));				
	}
	
	public override void OnBecomeActive()
	{
		base.OnBecomeActive();
		gameController.SendScreenMetric("Tab.Fights");
		networkController.GoOnline();
		// First-visit tutorial: an empty setting means it was never shown. The value is stored and
		// saved before the box opens, so later activations skip it.
		if (user.GetSettingsValue(METRIC.SOCIAL_TRANING) == String.Empty) {
			user.SetSettingsValueForKey(METRIC.SOCIAL_TRANING, "1");
			user.UpdateSettings();
			mainMenu.ShowTraningMessageBox(LocalizationController.GetText("MessageBox.Traning.Header"), LocalizationController.GetText("MessageBox.Traning.Text"), 300, 270);			
		}
	}

	protected override void Think()
	{
		// Runs only while no rows exist. Every 0.5 s one dot is appended; on reaching four dots it
		// resets to empty, so the label cycles "", ".", "..", "..." about every two seconds.
		if (fightsList.Count <= 0 && searchFightsDotsTime < Time.time) {
			searchFightsDotsTime = Time.time + 0.5f;
			searchFightsDots = string.Format("{0}.", searchFightsDots);
			if (searchFightsDots == "....")
				searchFightsDots = string.Empty;
		}
	}
		
	void WindowGUI(int windowID) {

        // Disables every control in the window while a message box is open.
        GUI.enabled = !mainMenu.IsShowMessageBox();
		
		User dbUser = gameController.GetDBUser();
		DrawHeader();
	
		GUILayout.Space(10);

		// Until the client sits in the lobby, only a status line and a connect or cancel button
		// are shown in place of the fight list.
		PeerState state = PhotonNetwork.connectionStateDetailed;
		if (state != PeerState.JoinedLobby)
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label(LocalizationController.GetText("Connection.Status"));
			
			string info = LocalizationController.GetText("Connection.InProgress");
			// Status text priority: disconnected wins. Next comes a stored error code: codes below
			// ErrorMaxState look up a localized text by number, so code 3 reads
			// "Photon.Connection.Error3". That text is lowercased unless the lookup gave
			// Utils.UNKNOWN_LOCALIZATION_TEXT. Higher codes show a generic error with the number,
			// such as "(#12)".
			if (state == PeerState.Disconnected)
				info = LocalizationController.GetText("Connection.None");
			else if (networkController.connectionErrorNumber != ConnectionErrorState.None)
			{
				if (networkController.connectionErrorNumber < ConnectionErrorState.ErrorMaxState)
				{
					string error = LocalizationController.GetText(string.Format("Photon.Connection.Error{0}", (int)networkController.connectionErrorNumber));
					info = error;
					if (info != Utils.UNKNOWN_LOCALIZATION_TEXT)
						info = error.ToLower();
				} else
					info = string.Format("{0} (#{1})", LocalizationController.GetText("Connection.Error"), (int)networkController.connectionErrorNumber);
			}

			GUILayout.Space(10);
			GUILayout.Label(info);
			GUILayout.Space(10);
			
			GUI.skin = mainMenu.smallDefaultSkin;
			// This uses the coarse connectionState. Any state other than Disconnected, including a
			// connect in progress, offers Cancel.
			if (PhotonNetwork.connectionState == ConnectionState.Disconnected)
			{
				if (GUILayout.Button(LocalizationController.GetText("Connection.FindServers")))
					networkController.ConnectToPhoton();
			} else
				if (GUILayout.Button(LocalizationController.GetText("Button.Cancel")))
					networkController.Disconnect();
			
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
		} else
		{
			GUI.skin = mainMenu.defaultSkin;
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			string roomCountInfo = string.Format("{0}: {1}   {2}: {3}   {4}: {5}", LocalizationController.GetText("Fights.ActiveFights"), roomCount,
			                                                                       LocalizationController.GetText("Fights.FullRoomCount"), fullRoomCount,
			                                                                       LocalizationController.GetText("Fights.PlayerCount"), PhotonNetwork.countOfPlayers);
			GUILayout.Label(roomCountInfo);
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
						
			GUI.skin = mainMenu.smallGreenSkin;
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			if (GUILayout.Button(LocalizationController.GetText("Fights.CreateFight")))
			{
				// Same equipment checks as the Connect button, in the same order: a helmet the
				// current skin can't wear, then no active weapon, then items sharing one category.
				// Only when all pass does the create-fight dialog open.
				if (!global.gameController.IsAllowHelmetForSkin((CHARACTER)(int)dbUser.GetSkinValue()) && global.gameController.IsUserHaveActiveHelmet())
					mainMenu.ShowMessageBox(LocalizationController.GetText("Fights.CantUseHelmet.MessageBox.Header") , LocalizationController.GetText("Fights.CantUseHelmet.MessageBox.Text"), 370, 280);
				else if (!gameController.IsUserHaveActiveWeapon())
					mainMenu.ShowMessageBox(LocalizationController.GetText("Fights.EmptyWeapon.MessageBox.Header") , LocalizationController.GetText("Fights.EmptyWeapon.MessageBox.Text"), 370, 280);
				else if (gameController.IsHaveActiveItemsWithOneCategory())
					mainMenu.ShowMessageBox(LocalizationController.GetText("Fights.EmptyWeapon.MessageBox.Header") , LocalizationController.GetText("Fights.EmptyWeapon.MessageBox.Text2"), 370, 280);
				else 
				  mainMenu.ShowCreateFightMessageBox(); 
			}
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();

			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			if (GUILayout.Button(LocalizationController.GetText("Fights.Traning")))
			{
				global.gameController.SendScreenMetric("Popup.TabFights.StartTraning");
				// Training skips every equipment check and starts on the default arena.
				gameController.StartTraning(global.gameController.GetDefaultArena());
			}
			GUILayout.EndHorizontal();

			GUI.skin = mainMenu.smallDefaultSkin;

			if (fightsList.Count > 0)
			{
                // Column header widths roughly match the row cells drawn below.
                GUILayout.BeginHorizontal("box");
                GUILayout.Label(LocalizationController.GetText("Fights.Version"), GUILayout.Width(90));
				GUILayout.Label(LocalizationController.GetText("Fights.RoomName"), GUILayout.Width(105));
				GUILayout.Label(LocalizationController.GetText("Arena"), GUILayout.Width(170));
                GUILayout.Label(LocalizationController.GetText("Fights.PlayerCount"), GUILayout.Width(80));
                GUILayout.Label(LocalizationController.GetText("Fights.Level"), GUILayout.Width(55));
                GUILayout.Label(LocalizationController.GetText("GameMode"));
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();		

				scrollPos = GUILayout.BeginScrollView(scrollPos);
				for (int i = 0; i < fightsList.Count; i++)
				{
					UserHostData hostData = (UserHostData)fightsList[i];
					// Rows without a RoomInfo are skipped. The placeholder row gets an empty
					// RoomInfo, so it is still drawn.
					if (hostData.room != null)
					{
						GUILayout.BeginHorizontal("Box");
                        GUILayout.Label(hostData.version, GUILayout.Width(40));
						// A row whose dateTime differs from the sentinel is marked with the
						// favorite icon; otherwise a 30-px blank keeps the columns aligned.
						if (hostData.dateTime != DateTime.Parse(minTime, CultureInfo.InvariantCulture))
						{
							GUI.skin = gameController.buttonFullSkin;
							GUILayout.Box(favoriteTexture);
							GUI.skin = mainMenu.smallDefaultSkin;
						}
						else
							GUILayout.Label(string.Empty, GUILayout.Width(30));

						GUILayout.Label(hostData.roomNameText, GUILayout.Width(120));
						GUILayout.Label(hostData.arenaNameText, GUILayout.Width(160));
						GUILayout.Label(hostData.playerCountText, GUILayout.Width(85));
                        string levelText = string.Empty;
                        // A positive levelLimit is shown as the range the game controller derives
                        // from it; zero or less shows the no-limit text.
                        if (hostData.levelLimit > 0)
                            levelText = string.Format("{0} - {1}", global.gameController.GetLowerLevelByLevel(hostData.levelLimit), global.gameController.GetHighLevelByLevel(hostData.levelLimit));
                        else
                            levelText = LocalizationController.GetText("Fights.LevelType");

                        GUILayout.Label(levelText, GUILayout.Width(55));
				
						if (hostData.password != string.Empty) {
							GUI.skin = gameController.buttonFullSkin;
							GUILayout.Box(lockTexture);
							GUI.skin = mainMenu.smallDefaultSkin;
						}

						if (hostData.abilitiesEnabled) {
							GUI.skin = gameController.buttonFullSkin;
							GUILayout.Box(abilityTexture);
							GUI.skin = mainMenu.smallDefaultSkin;
						}
						GUILayout.Label(hostData.gameModeText, GUILayout.Width(140));
						GUILayout.FlexibleSpace();
						
						if (GUILayout.Button(LocalizationController.GetText("Connection.Connect")))
						{					
							if (!global.gameController.IsAllowHelmetForSkin((CHARACTER)(int)dbUser.GetSkinValue()) && global.gameController.IsUserHaveActiveHelmet())
								mainMenu.ShowMessageBox(LocalizationController.GetText("Fights.CantUseHelmet.MessageBox.Header") , LocalizationController.GetText("Fights.CantUseHelmet.MessageBox.Text"), 370, 280);
							else if (!gameController.IsUserHaveActiveWeapon())
								mainMenu.ShowMessageBox(LocalizationController.GetText("Fights.EmptyWeapon.MessageBox.Header") , LocalizationController.GetText("Fights.EmptyWeapon.MessageBox.Text"), 370, 280);
							else if (gameController.IsHaveActiveItemsWithOneCategory())
								mainMenu.ShowMessageBox(LocalizationController.GetText("Fights.EmptyWeapon.MessageBox.Header") , LocalizationController.GetText("Fights.EmptyWeapon.MessageBox.Text2"), 370, 280);
							else {
								ObscuredInt level = gameController.GetUserLevel();
								// The level check passes when the room has no limit or the user's
								// level lies inside the same lower–upper range shown in the row,
								// both ends included.
								if (hostData.levelLimit <= 0 || ((int)level >= global.gameController.GetLowerLevelByLevel(hostData.levelLimit)&& (int)level <= global.gameController.GetHighLevelByLevel(hostData.levelLimit)))
								{
									if (!hostData.isFake)
									{
										// Fullness is checked again at click time against the
										// room's own counts.
										if (hostData.room.playerCount < hostData.room.maxPlayers)
										{
											string version = string.Format("v.{0}", gameController.version);
											// hostData.version was built as "v." plus the room's
											// version property, so only an exact string match with
											// this client joins. Rooms without that property carry
											// the "old version" text and land in the mismatch box.
											if (hostData.version == version)
											{
												if (hostData.password != string.Empty) {
													// The room's password goes to the input dialog,
													// which handles the compare and the join.
													mainMenu.ShowInputRoomPasswordMessageBox(LocalizationController.GetText("MessageBox.Header"), LocalizationController.GetText("Fights.InputRoomPassword"), 400, 260, hostData.room, hostData.password);
												} else {
													gameController.JoinBattle(hostData);
												}
											}
											else
											{
												mainMenu.ShowMessageBox(LocalizationController.GetText("MessageBox.Header"), string.Format("{0} {1}", LocalizationController.GetText("JoinFight.InvalidVersion"), gameController.version), 330, 280);
											}
										}
										else
										{
											mainMenu.ShowMessageBox(LocalizationController.GetText("MessageBox.Header"), LocalizationController.GetText("Photon.Connection.Error6"), 330, 170);
										}
									}
									else
									{
										gameController.StartFakeFight();
									}									
								} else
								{
									string text = string.Format("{0}: {1} - {2}", LocalizationController.GetText("Fights.LevelLimit.MessageBox.Text"), global.gameController.GetLowerLevelByLevel(hostData.levelLimit),  global.gameController.GetHighLevelByLevel(hostData.levelLimit));
									mainMenu.ShowMessageBox(LocalizationController.GetText("Fights.LevelLimit.MessageBox.Header"), text, 370, 220);
								}
							}
						}
						GUILayout.EndHorizontal();
					}
				}
				GUILayout.EndScrollView();
				// Scroll input is ignored while a message box is open.
				if (!mainMenu.IsShowMessageBox())
					scrollPos = Utils.ScrollUpdate(scrollPos);
			} else
			{
				GUILayout.Space(60);
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				GUILayout.Label(string.Format("{0}{1}", LocalizationController.GetText("Fights.WaitForSearchFights"), searchFightsDots), bigFont);
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
			}
		}
	}
	
	/// <summary>
	/// Rebuilds fightsList from the current Photon room list and recounts rooms. Rooms with no
	/// players, the hidden flag, or a password or abilities the filters reject are dropped. Open
	/// rooms become rows; full rooms only raise fullRoomCount. The list is then sorted by
	/// SortItemsByDateTime.
	/// </summary>
	public void UpdateFightsList()
	{
		DateTime now = System.DateTime.Now;

		roomCount = 0;
		fullRoomCount = 0;
		fightsList.Clear();
		string localizatedText = string.Empty;
		string gameModeText = LocalizationController.GetText("GameMode.0");
		
		foreach (RoomInfo room in PhotonNetwork.GetRoomList())
		{
			if (room.playerCount == 0) continue;
			if (room.customProperties["hidden"] != null) continue;
			
			string password = string.Empty;
			if (room.customProperties["password"] != null)
			{
				// The password is trimmed, so a whitespace-only password counts as none.
				password = ((string)room.customProperties["password"]).Trim();
				if (password != string.Empty && !lockFilterOn) continue;
			}
			
			bool abilitiesEnabled = false;
			if (room.customProperties["abilities"] != null) {
				abilitiesEnabled = (bool)room.customProperties["abilities"];
				if (abilitiesEnabled && !abilityFilterOn) continue;
			}
			
			// Counted before the full check and before the gameMode check. A room later dropped
			// for a missing or out-of-range gameMode still adds to roomCount.
			roomCount++;
			
			if (room.playerCount < room.maxPlayers)
			{
				UserHostData hostData = new UserHostData();
				hostData.dateTime = DateTime.Parse(minTime, CultureInfo.InvariantCulture);
				// The arena property is turned into a localization key, for example "Arena." plus
				// the arena name.
				localizatedText = LocalizationController.GetText("Arena." + room.customProperties["arena"]);
				if (room.customProperties["gameMode"] != null)
				{
					// A room needs an int gameMode below MAX_GAME_MODE to be listed; otherwise the
					// loop moves on without adding a row.
					int gameMode = (int)room.customProperties["gameMode"];
					if (gameMode < (int)GAME_MODE.MAX_GAME_MODE)
						gameModeText = LocalizationController.GetText(string.Format("GameMode.{0}", gameMode));
					else continue;
				}
				else continue;

				string roomName = string.Empty;
				if (room.customProperties["roomName"] != null)
					roomName = ((string)room.customProperties["roomName"]).Trim();

				hostData.arena = (string)room.customProperties["arena"];
				hostData.roomNameText = roomName;
				hostData.arenaNameText = localizatedText;
				hostData.playerCountText = string.Format("{0}/{1}", room.playerCount, room.maxPlayers);
				hostData.gameModeText = gameModeText;
                string roomVersion = LocalizationController.GetText("Fights.VersionOld");
                if (room.customProperties["version"] != null)
                    roomVersion = string.Format("v.{0}", (string)room.customProperties["version"]);
                hostData.version = roomVersion;
				hostData.password = password;
				hostData.abilitiesEnabled = abilitiesEnabled;
				
				DateTime fightTime;
				// fightUpTime is parsed with the invariant culture. A same-day time is kept as is.
				// Across a day change, the sentinel replaces it only after 24 hours: set at 23:00,
				// read at 10:00 the next day, that is 11 h, so it stays; two days back it is
				// reset.
				if (room.customProperties["fightUpTime"] != null && DateTime.TryParse((string)room.customProperties["fightUpTime"], CultureInfo.InvariantCulture, DateTimeStyles.None, out fightTime))
				{
					hostData.dateTime = fightTime;
					if (fightTime.Day != now.Day)
					{
						TimeSpan ts = now.Subtract(fightTime);
						Double totalHours = ts.TotalHours; 
						if (totalHours > 24)
							hostData.dateTime = DateTime.Parse(minTime, CultureInfo.InvariantCulture);
					}
				}
				hostData.room = room;
				// Rooms without levelLimit keep the UserHostData default, which the GUI treats as
				// no limit when it is zero or less.
				if (room.customProperties["levelLimit"] != null)
					hostData.levelLimit = (int)room.customProperties["levelLimit"];

				fightsList.Add(hostData);
			}
			else
				fullRoomCount++;
		}
		
		// The placeholder row is flagged isFake, so its Connect button calls StartFakeFight. It
		// shows the default arena, game mode 0 and FAKE_ROOM_BOT_COUNT against the arena's player
		// cap.
		if (fightsList.Count <= 0) {
			Arena arena = gameController.GetDefaultArena();
			UserHostData hostData = new UserHostData();
			hostData.dateTime = DateTime.Parse(minTime, CultureInfo.InvariantCulture);
			hostData.isFake = true;
			// A non-null RoomInfo with an empty name lets the placeholder pass the row's room
			// check in WindowGUI.
			hostData.room = new RoomInfo(string.Empty, null);
			localizatedText = arena.GetLocalizedName();
			gameModeText = LocalizationController.GetText(string.Format("GameMode.{0}", 0));
			hostData.arena = arena.name;
			hostData.roomNameText = string.Empty;
			hostData.arenaNameText = localizatedText;
			hostData.playerCountText = string.Format("{0}/{1}", Utils.FAKE_ROOM_BOT_COUNT, arena.GetMaxPlayers());
			hostData.gameModeText = gameModeText;
			hostData.version = gameController.version;

			fightsList.Add(hostData);		
		}

		IComparer comparer = new SortItemsByDateTime();
		fightsList.Sort(comparer);
	}
}
