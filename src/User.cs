using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Soomla.Store;

using CodeStage.AntiCheat.ObscuredTypes;

using Parse;
using Social = UnityEngine.Social;

[System.Serializable]
public class User : MonoBehaviour 
{
	// Тестовые данные
	public ObscuredInt 	roleModer = 0;
	public string	settingsRequestName = string.Empty;
	public string	nickRequestName = string.Empty;
	public string	vipRequestName = string.Empty;
	public string	newClan = string.Empty;
	public string	userIconDataField = string.Empty;
	public string   addToClanRequestName = string.Empty;
	public string	updateResult = string.Empty;
	bool			loginForSignUp;

	IList<object>	expRatingList;
	IList<object>	killsRatingList;
	IList<object>	realKillsRatingList;
	GameController	gameController;

	DateTime		serverDate;

	private ObscuredString id 				= string.Empty;
	private ObscuredInt   role				= 0;

	private ObscuredInt   opit				= 0; // Exp
	private ObscuredInt   skin 				= 0; // Skin
	private ObscuredInt   kills	 			= 0; // Kills in EqW
	private ObscuredInt   realkills			= 0; // Kills of other players
	private ObscuredInt   deaths			= 0; // Killed
	private ObscuredInt   selfkills			= 0; // Self killed

	private ObscuredString nickname 		= "Player";
	private ObscuredString setting 			= string.Empty;
	private ObscuredString vip				= string.Empty;

	private ObscuredBool usreListVerified = false;

	private ObscuredBool checkGlobalSettings = false;
    private static ObscuredBool blocked = false;

	private Hashtable settingsMap	= new Hashtable();

	private ObscuredString chatBadWord = string.Empty;

	void Start()
	{
		gameController = FindObjectOfType(typeof(GameController)) as GameController;

		SetDefaultGlobalVars();

		StoreEvents.OnMarketPurchase += onMarketPurchase;
		StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;
		StoreEvents.OnUnexpectedStoreError += onUnexpectedStoreError;

		CheckNewUser();
	}

	public bool IsVip()
	{
		if (vip == null || string.IsNullOrEmpty(vip))
		{
			return false;
		}

		DateTime expired = DateTime.MinValue;

		try
		{
			expired = DateTime.Parse(vip);
		}
		catch (Exception) 
		{
			expired = DateTime.MinValue;
		}

		if (expired == DateTime.MinValue)
		{
			return false;
		}

		DateTime serverDateTime = GetServerDateTime();

		return expired > serverDateTime;
	}

	public string GetVIPDateEndText()
	{
		return GetVIPDateEndText(vip);
	}

	public ObscuredString GetId()
	{
		return id;
	}

	public int GetExpirience()
	{
		return opit;
	}

	public void GetPlayerInfo()
	{
		gameController.SetDBConnectionStateFinished();
		ReadUserData();
		gameController.RequestUserInfoFinished();
	}

	public int GetRole()
	{
		return role;
	}

	private void ReadUserData()
	{
		id		= ObscuredPrefs.GetString("HeroId");
		role	= ObscuredPrefs.GetInt("HeroRole");

		skin	= ObscuredPrefs.GetInt("HeroSkin");
		opit	= ObscuredPrefs.GetInt("HeroExp");

		kills			= ObscuredPrefs.GetInt("HeroKills");
		realkills		= ObscuredPrefs.GetInt("HeroRealKills");
		deaths			= ObscuredPrefs.GetInt("HeroDeaths");
		selfkills		= ObscuredPrefs.GetInt("HeroSelfKills");

		nickname		= ObscuredPrefs.GetString("HeroName");

		vip				= ObscuredPrefs.GetString("HeroVip");
                
        // Settings
		string settingsData = ObscuredPrefs.GetString("HeroSettings", string.Empty);
		DecodeSettings(settingsData);

        // Quests
        string questsData = ObscuredPrefs.GetString("HeroQuests", string.Empty);
        DecodeQuests(questsData);

        if (GetSettingsValue(METRIC.LOG_CONSOLE) != string.Empty) 
		{
			global.gameController.EnableConsoleLog();
		}

		if (GetSettingsValue(METRIC.LOG_FPS) != string.Empty) 
		{
			global.gameController.showFPS = true;
		}
	}

	public void BuyVIP()
	{				
		Item vipItem = gameController.GetVipItem();

		BuyItem(vipItem);

		DateTime curTime = GetServerDateTime();

		DateTime vipDate = curTime.AddDays(vipItem.prefab.duration);
		vipDate = vipDate.AddHours(24);

		vip = vipDate.ToString();

		ObscuredPrefs.SetString("HeroVip", vip);
		
        DBError dbResult = DBError.ItemBuyOk;

		try
		{
			ObscuredPrefs.Save();
		}
		catch (Exception e)
		{
			dbResult = DBError.Unknown;

			Debug.LogError("Can't save user vip state. Error:" + e.Message);
		}	
		
        gameController.BuyResult(dbResult);

		if (global.panelController != null) 
		{
			global.panelController.SendMessageToCurrentPanel("UpdateVipButton");
		}
	}

	public void BuyItem(Item item)
	{
		StoreInventory.TakeItem("currency_coin", item.prefab.price);

		gameController.SendMetric("Player", "BuyItem", item.GetId());

		// тестовая хрень
		int currMoney = StoreInventory.GetItemBalance("currency_coin");

		if (currMoney < 0)
		{
			Debug.LogWarning("Negative balance!!! " + currMoney);
		}

		// конец тестов

		if (global.panelController != null) 
		{
			global.panelController.SendMessageToCurrentPanel("UpdateCoins");
		}
	}

	public void AddMoney(ObscuredInt value)
	{
		StoreInventory.GiveItem("currency_coin", value);

		if (global.panelController != null)
		{
			global.panelController.SendMessageToCurrentPanel("UpdateCoins");
		}
	}

	public void ResetUser()
	{
		ObscuredPrefs.SetString("HeroId", string.Empty);
		ObscuredPrefs.SetString("HeroName", LocalizationController.GetText("Player"));
		
	    SetMoney(100);

		ObscuredPrefs.SetBool("HeroCreated", true);
		ObscuredPrefs.SetBool("HeroLoadedFromDB", false);
		ObscuredPrefs.SetBool("HeroNewUser", true);
		
		ObscuredPrefs.SetInt("HeroSkin", 0);
		ObscuredPrefs.SetInt("HeroExp", 0);
			
		ObscuredPrefs.SetInt("HeroKills", 0);
		ObscuredPrefs.SetInt("HeroRealKills", 0);
		ObscuredPrefs.SetInt("HeroDeaths", 0);
		ObscuredPrefs.SetInt("HeroSelfKills", 0);

		ObscuredPrefs.SetString("HeroSettings", string.Format("{0}-{1}&{2}-{3}", 
		                                                      SETTINGS.REGION_AUTO, LocalizationController.GetLanguage() == LANGUAGE.RUSSIAN ? 0 : 1,
		                                                      SETTINGS.REGION_ID, 0));
		ObscuredPrefs.SetString("HeroVip", string.Empty);
        ObscuredPrefs.SetString("HeroInventory", string.Empty);
        ObscuredPrefs.SetString("HeroQuests", string.Empty);
		
		ObscuredPrefs.SetInt("HeroRole", 0);
		ObscuredPrefs.SetInt("HeroBlocked", 0);
		ObscuredPrefs.SetBool("HeroNoAds", false);
		
		ObscuredPrefs.SetString("HeroUserId", string.Format("{0}{1}{2}", SystemInfo.deviceUniqueIdentifier, UnityEngine.Random.Range(0, 99999), UnityEngine.Random.Range(0, 99999)));

		try
		{
			ObscuredPrefs.Save();

			ReadUserData();

            Quest[] quests = gameController.GetQuests();
            for (int i = 0; i < quests.Length; i++)
            {
                quests[i].failed = false;
                quests[i].SetFinished(false);
            }
		}
		catch (Exception e)
		{
			Debug.LogError("Can't save user inventory data: " + e.Message);
		}
	}

    private void SetMoney(ObscuredInt value)
	{
        ObscuredInt gold = StoreInventory.GetItemBalance("currency_coin");
	    StoreInventory.TakeItem("currency_coin", gold);
		StoreInventory.GiveItem("currency_coin", value);
	}
	
	public void AddDefaltInventory()
	{
        Item sword = gameController.GetItemById((int)ITEM_ID.FALSHION);
		Item shield = gameController.GetItemById((int)ITEM_ID.BLACK_SHIELD);
		gameController.BuyItem(sword);
		gameController.BuyItem(shield);
	}

	private void CheckNewUser()
	{
		bool created = ObscuredPrefs.GetBool("HeroCreated");

		if (!created)
		{
			ResetUser();
		}
	}

	public void UpdateSettings()
	{
        setting = EncodeSettings();

        ObscuredPrefs.SetString("HeroSettings", setting);

		try
		{
			ObscuredPrefs.Save();
		}
		catch (Exception e)
		{
			Debug.LogError("Can't save user settings data: " + e.Message);
		}
	}
	
	public void SelectCharacter(ObscuredString newSkin)
	{
        gameController.SendMetric("Player", "SetCharacter", Convert.ToInt32((int)skin));

		skin = Convert.ToInt32((string)newSkin);

		ObscuredPrefs.SetInt("HeroSkin", skin);
		
		try
		{
			ObscuredPrefs.Save();
		}
		catch (Exception e)
		{
			Debug.LogError("Can't save user skin data: " + e.Message);
		}
	}	

	public void CheckExpiredItems(DateTime currentDate)
	{
		if (vip == null || string.IsNullOrEmpty(vip))
		{
			return;
		}
		
		DateTime expired = DateTime.MinValue;
		
		try
		{
			expired = DateTime.Parse(vip);
		}
		catch (Exception e) 
		{
			Debug.LogError("Invalid vip date: " + e.Message);

			expired = DateTime.MinValue;
		}
		
		if (expired == DateTime.MinValue)
		{
			RemoveVip();

			return;
		}
		
		if (expired < currentDate)
		{
			RemoveVip();
		}
	}

	private void RemoveVip()
	{
		vip = string.Empty;
		
		ObscuredPrefs.SetString("HeroVip", vip);
		
		try
		{
			ObscuredPrefs.Save();
		}
		catch (Exception e)
		{
			Debug.LogError("Can't save user vip state. Error:" + e.Message);
		}	
	}

	public void SetNickName(string nick)
	{
		nickname = nick;

		ObscuredPrefs.SetString("HeroName", nick);
		
		try
		{
			ObscuredPrefs.Save();
		}
		catch (Exception e)
		{
			Debug.LogError("Can't save user name: " + e.Message);
		}
	}
    
    public void UpdateQuests()
    {
        ObscuredPrefs.SetString("HeroQuests", EncodeQuests());

        try
        {
            ObscuredPrefs.Save();
        }
        catch (Exception e)
        {
            Debug.LogError("Can't save user quests data: " + e.Message);
        }
    }

	public void SaveGame()
	{		
		StartCoroutine(SendData());
	}
	
	private IEnumerator SendData()
	{
		if (ParseUser.CurrentUser == null)
		{
			if (global.messageBoxController != null && global.messageBoxController.userAccount != null) 
			{
				global.messageBoxController.userAccount.SaveGameFailed();
			}

			yield break;
		}

		try
		{
			bool newUser = ObscuredPrefs.GetBool("HeroNewUser");
			
			ParseUser.CurrentUser["nickname"] = ObscuredPrefs.GetString("HeroName");			
			ParseUser.CurrentUser["skin"] =	ObscuredPrefs.GetInt("HeroSkin");			
			ParseUser.CurrentUser["exp"] =	ObscuredPrefs.GetInt("HeroExp");			
			ParseUser.CurrentUser["kills"] = ObscuredPrefs.GetInt("HeroKills");
			ParseUser.CurrentUser["realkills"] = ObscuredPrefs.GetInt("HeroRealKills");
			ParseUser.CurrentUser["deaths"] = ObscuredPrefs.GetInt("HeroDeaths");		
			ParseUser.CurrentUser["selfkills"] = ObscuredPrefs.GetInt("HeroSelfKills");			
			ParseUser.CurrentUser["settings"] = ObscuredPrefs.GetString("HeroSettings", string.Empty);			
			ParseUser.CurrentUser["vipdate"] = ObscuredPrefs.GetString("HeroVip");		
            ParseUser.CurrentUser["quests"] = ObscuredPrefs.GetString("HeroQuests");
            ParseUser.CurrentUser["inventory"] = ObscuredPrefs.GetString("HeroInventory");
			ParseUser.CurrentUser["level"] = 7021;
			ParseUser.CurrentUser["deviceId"] = SystemInfo.deviceUniqueIdentifier;
			
			string deviceInfo = string.Format("{0} OS: {1} Video: {2}", SystemInfo.deviceModel, SystemInfo.operatingSystem, SystemInfo.graphicsDeviceName);
			
			if (deviceInfo.Length > 128)
			{
				deviceInfo = deviceInfo.Substring(0, 128);
			}
			
			ParseUser.CurrentUser["deviceInfo"] = deviceInfo;
			ParseUser.CurrentUser["firstDataLoaded"] = true;
			int money = StoreInventory.GetItemBalance("currency_coin");
			ParseUser.CurrentUser["money"] = money;

			if (newUser)
			{
				ParseUser.CurrentUser["role"] = 0;
                ParseUser.CurrentUser["uniqueId"] = ObscuredPrefs.GetString("HeroUserId");
				ParseUser.CurrentUser["highscoreTag"] = GetHighscoreTag();
			}
						
			ParseUser.CurrentUser.SaveAsync().ContinueWith(t => 
			{
				DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
				{
					StartCoroutine(TrySendData(t));
				});
			});
		}
		catch (InvalidOperationException ioe)
		{
			Debug.LogError("Parse[SaveGame] Exception: " + ioe.Message);
			DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
			{
				if (global.messageBoxController != null && global.messageBoxController.userAccount != null) 
				{
					global.messageBoxController.userAccount.SaveGameFailed();
				}
			});
		}

		yield return null;
	}

    public string GetHighscoreTag()
    {
        return LocalizationController.GetLanguage() == LANGUAGE.RUSSIAN ? "tag2" : "tag1";
    }
		
	IEnumerator TrySendData(Task t)
	{
		if (t.IsFaulted)
		{
			if (global.messageBoxController != null && global.messageBoxController.userAccount != null) 
			{
				global.messageBoxController.userAccount.SaveGameFailed();
			}
			
			for (int i = 0; i < t.Exception.InnerExceptions.Count; i++)
			{
				Debug.Log("Parse[SendData] Error[" + i + "]  message " +  t.Exception.InnerExceptions[i].ToString() );
				
				if (CheckParseException((ParseException)t.Exception.InnerExceptions[i]))
				{
					break;
				}
			}		
		}
		else if (t.IsCanceled)
		{
			if (global.messageBoxController != null && global.messageBoxController.userAccount != null) 
			{
				global.messageBoxController.userAccount.SaveGameCanceled();
			}

			Debug.Log("Parse[SendData] isCancelled.");
		}
		else
		{
			if (ObscuredPrefs.GetBool("HeroNewUser"))
			{
				ObscuredPrefs.SetBool("HeroNewUser", false);

				try
				{
					ObscuredPrefs.Save();
				}
				catch (Exception exp)
				{
					Debug.LogError("Can't save user database data: " + exp.Message);
				}
			}

			if (global.messageBoxController != null && global.messageBoxController.userAccount != null) 
			{
				global.messageBoxController.userAccount.SaveGameSuccess();
			}
		}
		
		yield return null;
	}

	public void LoadGame()
	{
		if (ParseUser.CurrentUser == null)
		{
			if (global.messageBoxController != null && global.messageBoxController.login != null) 
			{
				global.messageBoxController.login.LoadGameFailed();
			}
			
			return;
		}
		
		try
		{
			ParseUser.Query.WhereEqualTo("objectId", ParseUser.CurrentUser.ObjectId).FindAsync().ContinueWith(t =>
			{
				DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
				{
					StartCoroutine(TryLoadGame(t));
				});
			});
		}
		catch (InvalidOperationException ioe)
		{
			Debug.LogError("Parse[LoadGame] Exception: " + ioe.Message);
			DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
			                                           {
				if (global.messageBoxController != null && global.messageBoxController.login != null) 
				{
					global.messageBoxController.login.LoadGameFailed();
				}
			});
		}
	}

	private IEnumerator TryLoadGame(Task<IEnumerable<ParseUser>> t)
	{
		if (t.IsFaulted || t.IsCanceled)
		{
			if (global.messageBoxController != null && global.messageBoxController.login != null) 
			{
				global.messageBoxController.login.LoadGameFailed();
			}
			
			for (int i = 0; t.IsFaulted && i < t.Exception.InnerExceptions.Count; i++)
			{
				Debug.Log("Parse[LoadGame] Error(" + i + ")  message " +  t.Exception.InnerExceptions[i].ToString());
				
				if (CheckParseException((ParseException)t.Exception.InnerExceptions[i]))
				{
					break;
				}
			}			
		}
		else
		{
			IEnumerable<ParseUser> users = t.Result;

			foreach (ParseUser currUser in users)
			{
				if (currUser.ContainsKey("firstDataLoaded") && Convert.ToBoolean(currUser["firstDataLoaded"]))
				{
					ObscuredPrefs.SetBool("HeroLoadedFromDB", true);

					ObscuredPrefs.SetBool("HeroNewUser", false);

					ObscuredPrefs.SetString("HeroId", currUser.ObjectId);			
					ObscuredPrefs.SetString("HeroName", (string)currUser["nickname"]);			
					ObscuredPrefs.SetInt("HeroSkin", Convert.ToInt32(currUser["skin"]));
                    ObscuredInt gold = Convert.ToInt32(currUser["money"]);
                    SetMoney(gold);
					ObscuredPrefs.SetInt("HeroExp", Convert.ToInt32(currUser["exp"]));				
					ObscuredPrefs.SetInt("HeroKills", Convert.ToInt32(currUser["kills"]));
					ObscuredPrefs.SetInt("HeroRealKills", Convert.ToInt32(currUser["realkills"]));
					ObscuredPrefs.SetInt("HeroDeaths", Convert.ToInt32(currUser["deaths"]));
					ObscuredPrefs.SetInt("HeroSelfKills", Convert.ToInt32(currUser["selfkills"]));			
					ObscuredPrefs.SetString("HeroSettings", (string)currUser["settings"]);			
					ObscuredPrefs.SetString("HeroVip", (string)currUser["vipdate"]);		
                    ObscuredPrefs.SetString("HeroQuests", (string)currUser["quests"]);
                    ObscuredPrefs.SetString("HeroInventory", (string)currUser["inventory"]);
					
					if (currUser.ContainsKey("role"))
					{
						ObscuredPrefs.SetInt("HeroRole", Convert.ToInt32(currUser["role"]));
					}
					
					if (currUser.ContainsKey("noAds"))
					{
						ObscuredPrefs.SetBool("HeroNoAds", Convert.ToBoolean(currUser["noAds"]));
					}
					else
					{
						ObscuredPrefs.SetBool("HeroNoAds", false);
					}

					try
					{
						ObscuredPrefs.Save();
					}
					catch (Exception exp)
					{
						Debug.LogError("Can't save user database data: " + exp.Message);
					}
					
					GetPlayerInfo();
					gameController.GetWarehouse().GetTovarSklad();
				}
				else
				{
					SaveGame();
				}

				if (global.messageBoxController != null && global.messageBoxController.login != null) 
				{
					global.messageBoxController.login.LoadGameSuccess();
				}
			
				if (global.panelController != null && global.panelController.mainMenu != null) 
				{
					global.panelController.mainMenu.SendMessage("OnLoginSuccess", SendMessageOptions.DontRequireReceiver);
				}
			
				break;
			}
		}
		
		yield return null;
	}
	
 	public bool CheckParseException(ParseException pe)
	{
		if (pe.Code == ParseException.ErrorCode.InvalidSessionToken)
		{
			LogOut();
			
			return true;
		}
		
		return false;
	}

	// User list in Parse
	public void LoadUserList()
	{
		if (usreListVerified)
		{
			return;
		}
		
		usreListVerified = true;

		try
		{
			string deviceId = SystemInfo.deviceUniqueIdentifier;

			if (string.IsNullOrEmpty(deviceId))
			{
				deviceId = "<empty>";
			}

            var innerQuery = ParseObject.GetQuery("UserList").WhereEqualTo("userObjectId", ParseUser.CurrentUser.ObjectId);
            var innerQuery2 = ParseObject.GetQuery("UserList").WhereEqualTo("userDeviceId", deviceId);
			
            ParseObject.GetQuery("UserList").Or(new[] { innerQuery, innerQuery2 }).FindAsync().ContinueWith(t =>
			{
				DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
				{
					StartCoroutine(TryLoadUserList(t));
				});
			});
		}
		catch (InvalidOperationException ioe)
		{
			Debug.LogError("Parse[LoadUserList] Exception: " + ioe.Message);
		}
	}
	
	IEnumerator TryLoadUserList(Task<IEnumerable<ParseObject>> t)
	{
		if (t.IsFaulted)
		{
			for (int i = 0; i < t.Exception.InnerExceptions.Count; i++)
			{
				Debug.Log("Parse[LoadUserList] Error[" + i + "]  message " +  t.Exception.InnerExceptions[i].ToString() );
				
				if (CheckParseException((ParseException)t.Exception.InnerExceptions[i]))
				{
					break;
				}
			}			
		}
		else if (t.IsCanceled)
		{
			// nothing
		}
		else
		{
			bool userListed = false;
			
			IEnumerable<ParseObject> users = t.Result;			
			
			foreach (ParseObject currUser in users)
			{
				userListed = true;
				break;
			}		
			
			ObscuredPrefs.SetInt("HeroBlocked", userListed ? 10 : 0);

			try
			{
				ObscuredPrefs.Save();
			}
			catch (Exception exp)
			{
				Debug.LogError("Can't save user bdata: " + exp.Message);
			}
			
			if (userListed && global.panelController != null && global.panelController.multiplayer != null)
			{
				global.panelController.multiplayer.gameObject.SendMessage("UserAuthorized", SendMessageOptions.DontRequireReceiver);
			}
		}
		
		yield return null;
	}

    public bool IsUserListVerified()
    {
        return usreListVerified;
    }

	public void ResetUserList()
	{
		usreListVerified = false;
	}

    public void LogOut()
	{
		if (ParseUser.CurrentUser == null || !ParseUser.CurrentUser.IsAuthenticated)
		{
			ClearUser();

			if (global.messageBoxController != null && global.messageBoxController.userAccount != null) 
			{
				global.messageBoxController.userAccount.OnLogOutFailed();
			}
			
			if (global.panelController != null && global.panelController.mainMenu != null)
			{
				global.panelController.mainMenu.SendMessage("OnLogOutFailed", SendMessageOptions.DontRequireReceiver);
			}
			
			return;
		}
		
		ResetUserList();

		try
		{
			ParseUser.LogOutAsync().ContinueWith(t => 
			{
				DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
				{
					StartCoroutine(TryLogOut(t));
				});
			});
		}
		catch (InvalidOperationException ioe)
		{
			Debug.LogError("Parse[LogOut] Exception: " + ioe.Message);
			DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
			{
				if (ParseUser.CurrentUser == null || !ParseUser.CurrentUser.IsAuthenticated)
				{
					ClearUser();
				}

				if (global.messageBoxController != null && global.messageBoxController.userAccount != null) 
				{
					global.messageBoxController.userAccount.OnLogOutFailed();
				}

				if (global.panelController != null && global.panelController.mainMenu != null)
				{
					global.panelController.mainMenu.SendMessage("OnLogOutFailed", SendMessageOptions.DontRequireReceiver);
				}
			});
		}
	}

	private IEnumerator TryLogOut(Task t)
	{
		if (t.IsFaulted)
		{
			for (int i = 0; i < t.Exception.InnerExceptions.Count; i++)
			{
				Debug.Log("Parse[Logout] Error[" + i + "]  message " +  t.Exception.InnerExceptions[i].ToString() );
			}

			if (ParseUser.CurrentUser == null || !ParseUser.CurrentUser.IsAuthenticated)
			{
				ClearUser();
			}

			if (global.messageBoxController != null && global.messageBoxController.userAccount != null) 
			{
				global.messageBoxController.userAccount.OnLogOutFailed();
			}

			if (global.panelController != null && global.panelController.mainMenu != null)
			{
				global.panelController.mainMenu.SendMessage("OnLogOutFailed", SendMessageOptions.DontRequireReceiver);
			}
		}
		else if (t.IsCanceled)
		{
			Debug.Log("Parse[Logout] isCancelled.");
	
			if (global.messageBoxController != null && global.messageBoxController.userAccount != null) 
			{
				global.messageBoxController.userAccount.OnLogOutCanceled();
			}

			if (global.panelController != null && global.panelController.mainMenu != null)
			{
				global.panelController.mainMenu.SendMessage("OnLogOutCanceled", SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{			
			ClearUser();

			if (global.messageBoxController != null && global.messageBoxController.userAccount != null) 
			{
				global.messageBoxController.userAccount.OnLogOutSuccess();
			}
						
			if (global.panelController != null && global.panelController.mainMenu != null)
			{
				global.panelController.mainMenu.SendMessage("OnLogOutSuccess", SendMessageOptions.DontRequireReceiver);
			}
		}
		
		yield return null;
	}

	private void ClearUser()
	{		
		ResetUser();

		gameController.GetWarehouse().GetTovarSklad();

		AddDefaltInventory();
	}
	
	public void LogIn(string login, string password, bool signUp)
	{	
		loginForSignUp = signUp;
		 
		try
		{
			ParseUser.LogInAsync(login, password).ContinueWith(t => 
			{
				DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
				{
					StartCoroutine(TryLogin(t));
				});
			});
		}
		catch (InvalidOperationException ioe)
		{
			Debug.LogError("Parse[LogIn] Exception: " + ioe.Message);
			DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
			{
				LoginFailed();
			});
		}
	}
	
	private IEnumerator TryLogin(Task t)
	{
		if (t.IsFaulted)
		{
		    foreach (var error in t.Exception.InnerExceptions)
			{
				ParseException pe = (ParseException)error;
		
				Debug.Log("Parse[LogIn] IsFaulted: " + pe.Message);
				break;
			}

			LoginFailed();
		}
		else if (t.IsCanceled)
		{
			Debug.Log("Parse[LogIn] isCancelled.");

			LoginFailed();
		}
		else
		{
			if (global.panelController != null && global.panelController.mainMenu != null)
			{
				global.panelController.mainMenu.SendMessage("OnLoginSuccess", SendMessageOptions.DontRequireReceiver);
			}

			if (loginForSignUp)
			{
				if (global.messageBoxController != null && global.messageBoxController.registration != null) 
				{
					global.messageBoxController.registration.OnLoginSuccess();
				}
			}
			else
			{
				bool loading = global.gameController.LoadGame();

				if (!loading)
				{
					global.messageBoxController.login.OnLoginSuccess();
				}
			}
		}
		
		yield return null;
	}

	private void LoginFailed()
	{
		if (loginForSignUp)
		{
			if (global.messageBoxController != null && global.messageBoxController.registration != null) 
			{
				global.messageBoxController.registration.OnLoginFailed();
			}
		}
		else 
		{
			if (global.messageBoxController != null && global.messageBoxController.login != null) 
			{
				global.messageBoxController.login.OnLoginFailed();
			}
		}
	}

	public void LoadRating()
	{
		try
		{
            ParseObject.GetQuery("Highscores").WhereEqualTo("tag", GetHighscoreTag()).FirstAsync().ContinueWith(t => 
			{
				DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
				{
					StartCoroutine(TryLoadRating(t));
				});
			});
		}
		catch (InvalidOperationException ioe)
		{
			Debug.LogError("Parse[LoadRating] Exception: " + ioe.Message);
		}
	}
	
	private IEnumerator TryLoadRating(Task<ParseObject> t)
	{
		CreateEmptyRatingList();

		if (t.IsFaulted)
		{
			for (int i = 0; i < t.Exception.InnerExceptions.Count; i++)
			{
				Debug.Log("Parse[LoadRating] Error[" + i + "]  message " +  t.Exception.InnerExceptions[i].ToString());
				
				if (CheckParseException((ParseException)t.Exception.InnerExceptions[i]))
				{
					break;
				}
			}
		}
		else if (t.IsCanceled)
		{
			// nothing
		}
		else
		{
			ParseObject result = t.Result;

			if (result.ContainsKey("expHighscore"))
			{
				expRatingList = (IList<object>)result["expHighscore"];
			}

			if (result.ContainsKey("killsHighscore"))
			{
				killsRatingList = (IList<object>)result["killsHighscore"];
			}

			if (result.ContainsKey("realkillsHighscore"))
			{
				realKillsRatingList = (IList<object>)result["realkillsHighscore"];
			}
		}

		if (global.panelController != null && global.panelController.rating != null)
		{
			global.panelController.rating.SendMessage("OnRatingLoaded", SendMessageOptions.DontRequireReceiver);
		}
		
		yield return null;
	}

	private void CreateEmptyRatingList()
	{
		expRatingList = new List<object>();
		killsRatingList = new List<object>();
		realKillsRatingList = new List<object>();
	}

	public bool IsRatingCached()
	{
		return expRatingList != null;
	}

	public IList<object> GetExpRating()
	{
		return expRatingList;
	}

	public IList<object> GetKillsRating()
	{
		return killsRatingList;
	}

	public IList<object> GetRealKillsRating()
	{
		return realKillsRatingList;
	}
	
	void AutoCreateNickName()
	{
		bool isEmpty = (nickname == null) || (nickname == string.Empty) || 
			(((string)nickname).Trim() == string.Empty);

		if (isEmpty)
		{
		}
	}

	public bool BuyNickName(string nickname)
	{
		if (string.IsNullOrEmpty(nickname))
		{
			nickname = "Player";
		}

		nickname = nickname.Trim();

		if (nickname != string.Empty)
		{
			SetNickName(nickname);

			return true;
		}

		return false;
	}

	public Texture2D GetAvatar()
	{
		return null;
	}	
	
	public string GetUserIcon()
	{		
		return string.Empty;
	}

	public string GetNickName()
	{
		return nickname;
	}

	public string GetName()
	{
		return GetNickName();
	}
	
	public ObscuredString GetSkin()
	{               
		return string.Format("{0}", skin);
	}

    public ObscuredInt GetSkinValue()
    {
        return skin;
    }

    public int GetKills()
	{
		return kills;
	}

	public int GetDeaths()
	{
		return deaths;
	}
	
	public ObscuredBool IsBlocked()
	{
        if (blocked)
            return true;

        if (ObscuredPrefs.GetInt("HeroBlocked") >= 10)
            return true;

        return false;
	}
	
	public string GetSocialId()
	{
		return string.Empty;
	}
	
	public int GetMoney()
	{              
        return StoreInventory.GetItemBalance("currency_coin");		
	}
	
	public float GetRealMoney()
	{
		return 0.0f;
	}

    public void GameSaved(ObscuredInt newKills, ObscuredInt newRealKills, ObscuredInt newDeaths, ObscuredInt newExp, ObscuredInt newMoney, ObscuredInt newSelfkills)
    {
        kills = (ObscuredInt)((int)kills + (int)newKills);
        realkills = (ObscuredInt)((int)realkills + (int)newRealKills);
        deaths = (ObscuredInt)((int)deaths + (int)newDeaths);
        opit = (ObscuredInt)((int)opit + (int)newExp);
        selfkills = (ObscuredInt)((int)selfkills + (int)newSelfkills);

        ObscuredPrefs.SetInt("HeroKills", kills);
        ObscuredPrefs.SetInt("HeroRealKills", realkills);
        ObscuredPrefs.SetInt("HeroDeaths", deaths);
        ObscuredPrefs.SetInt("HeroExp", opit);
        ObscuredPrefs.SetInt("HeroSelfKills", selfkills);

        if (newMoney > 0)
        {
            StoreInventory.GiveItem("currency_coin", newMoney);
        }

        try
        {
            ObscuredPrefs.Save();
        }
        catch (Exception exp)
        {
            Debug.LogError("Can't save user data: " + exp.Message);
        }
    }

	public void RequestTopExpUser()
	{
	}
	
	public void RequestTopKillUser()
	{
	}

	public void RequestTopMoneyUser()
	{
	}
    
    public void RequestTopFriends()
    {
    }
	
	public void PaymentFinished()
	{		
		gameController.AddBuyLog(0, 0.0f);

		GetPlayerInfo();
	}
	
	public void RequestDateForChat(ObscuredString badWord)
	{
		chatBadWord = badWord;
	}
	
	public void CheckGlobalSettings()
	{		
		if (InternetReachabilityVerifier.Instance.status != InternetReachabilityVerifier.Status.NetVerified)
		{
			return;
		}
		
		if (checkGlobalSettings)
		{
			return;
		}

		checkGlobalSettings = true;

		DateTime currDate = GetServerDateTime();
		
		string updateTimeText = ObscuredPrefs.GetString("GSUpdateTime");

		DateTime updateDate;

		if (!string.IsNullOrEmpty(updateTimeText) && DateTime.TryParse(updateTimeText, out updateDate) 
			&& updateDate != DateTime.MinValue)
		{
			updateDate = updateDate.AddDays(1);
			
			if (updateDate < currDate)
			{
				SaveGSDate();
				
				GetServerSettings();
			}
		}
		else
		{
			SaveGSDate();
		}
	}
	
	private void SaveGSDate()
	{		
		ObscuredPrefs.SetString("GSUpdateTime", GetServerDateTime().ToString());

		try
		{
			ObscuredPrefs.Save();
		}
		catch (Exception e)
		{
			Debug.LogError("Can't save global date data" + e.Message);
		}
	}

	public void RequestServerDate()
	{
	}
	
	public DateTime GetServerDateTime()
	{
        return UnbiasedTime.Instance.Now();
	}

	public void GetServerSettings()
	{
		try
		{
			ParseCloud.CallFunctionAsync<Dictionary<string, object>>("GetServerSettings", new Dictionary<string, object>()).ContinueWith(t =>
			{
				DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
				{
					StartCoroutine(TryGetServerSettings(t));
				});
			});
		}
		catch (InvalidOperationException ioe)
		{
			Debug.LogError("Parse[GetServerSettings] Exception: " + ioe.Message);
		}
	}
	
	private IEnumerator TryGetServerSettings(Task<Dictionary<string, object>> t)
	{
		if (t.IsFaulted)
		{
			for (int i = 0; i < t.Exception.InnerExceptions.Count; i++)
			{
				Debug.LogError("Parse[TryGetOnlineTime] Error[" + i + "]  message " +  t.Exception.InnerExceptions[i].ToString());
				
				if (CheckParseException((ParseException)t.Exception.InnerExceptions[i]))
				{
					break;
				}
			}
			
		}
		else if (t.IsCanceled)
		{
			//nothing
		}
		else
		{
			object objServerSettings = null;

			if (t.Result.Count != 2)
			{
				Debug.LogError("Parse[TryGetServerSettings] Result.Count != 2 Count: " + t.Result.Count);
			}
			else
			{
				object objServerTime = null;
				
				if (t.Result.TryGetValue("ServerTime", out objServerTime))
				{
					try
					{
						DateTime onlineDate;

						if (DateTime.TryParse(objServerTime.ToString(), out onlineDate) && onlineDate != DateTime.MinValue)
						{
							DateTime deviceDate = GetServerDateTime();
							
							int realDays = (onlineDate.Date - deviceDate.Date).Days;
							int days = (onlineDate.Date - DateTime.Now).Days;

							if (Mathf.Abs(realDays) > 1 && Mathf.Abs(days) > 1)
							{
								SetSettingsValueForKey(METRIC.CHEAT_DATE, 
								                       string.Format("{0}_{1}_{2}", 
								              deviceDate.ToString(), onlineDate.ToString(), DateTime.Now.ToString()));
								UpdateSettings();

								CheckExpiredItems(onlineDate);

								gameController.GetWarehouse().CheckExpiredItems(onlineDate);
							}
						}						
					}
					catch (Exception e)
					{
						Debug.LogError("Parse[TryGetServerSettings] Time Exception: " + e.Message);
					}
				}
				else
				{
					Debug.LogError("Parse[TryGetServerSettings] Failure: Time string not found.");
				}
				
				if (t.Result.TryGetValue("ServerSettings", out objServerSettings))
				{		
					try
					{
						ObscuredBool forceUpdate = false;

						ObscuredInt serverGameVersion = 63;

						ObscuredInt bannerRate = Utils.DEFAULT_BANNER_RATE;
										
						{
							ParseObject parseServerSettings = (ParseObject)objServerSettings;

							bool boolData = false;
							int intData = 0;

							string platformKey = string.Empty;
#if UNITY_ANDROID
                            platformKey = "android";
#elif UNITY_IPHONE
							platformKey = "iphone";
#endif
							if (GetGSAsBool(parseServerSettings, platformKey + "ForceUpdate", out boolData))
							{
								forceUpdate = boolData;
							}

							if (GetGSAsInt(parseServerSettings, platformKey + "GameVersion", out intData))
							{
								serverGameVersion = intData;
							}
							
							if (GetGSAsInt(parseServerSettings, platformKey + "BannerRate", out intData))
							{
								bannerRate = intData;
							}

							// проверка платежей
                            if (GetGSAsBool(parseServerSettings, platformKey + "IapValidation", out boolData))
                            {
                                StoreSettings.PlaySsvValidation = boolData;
                            }
						}							
						
						ObscuredPrefs.SetBool("HeroForceUpdate", forceUpdate);
						ObscuredPrefs.SetInt("HeroServerGameVersion", serverGameVersion);
						ObscuredPrefs.SetInt("HeroBannerRate", bannerRate);
						
						try
						{
							ObscuredPrefs.Save();
						}
						catch (Exception exp)
						{
							Debug.LogError("Can't save global settings. Error:" + exp.Message);
						}
					}
					catch (Exception e)
					{
						Debug.LogError("Parse[TryGetServerSettings] Exception: " + e.Message);
					}
					
				}
				else
				{
					Debug.LogError("Parse[CloudGetServerSettings] Failure: Settings key not found.");
				}
			}			
		}
		
		yield return null;
	}

	private bool GetGSAsInt(ParseObject settings, string field, out int data)
	{
		if (settings.ContainsKey(field))
		{
			data = Convert.ToInt32(settings[field]);

			return true;
		}
		
		data = 0;

		return false;
	}

	private bool GetGSAsBool(ParseObject settings, string field, out bool data)
	{
		if (settings.ContainsKey(field))
		{
			data = Convert.ToBoolean(settings[field]);

			return true;
		}
		
		data = false;

		return false;
	}

	private void SetDefaultGlobalVars()
	{
		if (!ObscuredPrefs.GetBool("HeroDefaults"))
		{
			ObscuredPrefs.SetBool("HeroDefaults", true);
			ObscuredPrefs.SetInt("HeroBannerRate", Utils.DEFAULT_BANNER_RATE);
			ObscuredPrefs.SetInt("HeroBannerCount", 0);

			try
			{
				ObscuredPrefs.Save();
			}
			catch (Exception e)
			{
				Debug.LogError("Can't save default global vars. Error:" + e.Message);
			}
		}
	}

    public void CloudSignUp(string login, string password, string email)
    {
        var data = new Dictionary<string, object> { { "username", login }, { "password", password } };

        if (!string.IsNullOrEmpty(email))
        {
            data.Add("email", email);
        }

        try
        {
            ParseCloud.CallFunctionAsync<Dictionary<string, object>>("SignUp", data).ContinueWith(t =>
            {
                DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
                {
                    StartCoroutine(TryCloudSignUp(t));
                });
            });
        }
        catch (InvalidOperationException ioe)
        {
            Debug.LogError("Parse[CloudSignUp] Exception: " + ioe.Message);
    
    		DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
    		{
    			if (global.messageBoxController != null && global.messageBoxController.registration != null) 
    			{				
    				global.messageBoxController.registration.OnSignUpFailed(LocalizationController.GetText("Login.MessageBox.LoginErrorUnknown") + " " +  ioe.Message);
    			}
    		});
        }
    }

    private IEnumerator TryCloudSignUp(Task<Dictionary<string, object>> t)
    {
	    if (t.IsFaulted)
		{
			for (int i = 0; i < t.Exception.InnerExceptions.Count; i++)
			{
				Debug.LogError("Parse[CloudSignUp] Error[" + i + "]  message " +  t.Exception.InnerExceptions[i].ToString());
			}
			
			if (global.messageBoxController != null && global.messageBoxController.registration != null) 
			{
				global.messageBoxController.registration.OnSignUpFailed(LocalizationController.GetText("Login.MessageBox.LoginErrorUnknown"));
			}
		}
		else if (t.IsCanceled)
		{
			if (global.messageBoxController != null && global.messageBoxController.registration != null) 
			{
				global.messageBoxController.registration.OnSignUpCanceled();
			}
		}
		else
		{
            object code;
            if (t.Result.TryGetValue("code", out code))
            {
                Debug.LogError("Parse[CloudSignUp] Failure: Code " + code);
                
                string sCode = string.Format("{0}", code);

                string errorMessage = string.Format("{0}: {1}", LocalizationController.GetText("Login.MessageBox.LoginErrorUnknown"), sCode);

				if (sCode.Equals("124")) 
				{
					Debug.Log("Parse[CloudSignUp] Failure: Timeout.");
				
					errorMessage = LocalizationController.GetText("SignUp.MessageBox.Timeout");
				}
				else if (sCode.Equals("125")) 
				{
					Debug.Log("Parse[CloudSignUp] Failure: Email is invalid.");
				
					errorMessage = LocalizationController.GetText("SignUp.MessageBox.ErrorInvalidEmail");
				}
				else if (sCode.Equals("202")) 
				{
					Debug.Log("Parse[CloudSignUp] Failure: Username is already in use.");
				
					errorMessage = LocalizationController.GetText("SignUp.MessageBox.ErrorLoginAlreadyUsed");
				}
				else if (sCode.Equals("203")) 
				{
					Debug.Log("Parse[CloudSignUp] Failure: Email is already in use.");
				
					errorMessage = LocalizationController.GetText("SignUp.MessageBox.ErrorEmailAlreadyUsed");
				}
				
				if (global.messageBoxController != null && global.messageBoxController.registration != null) 
				{
					global.messageBoxController.registration.OnSignUpFailed(errorMessage);
				}
			}
			else 
			{
				ObscuredPrefs.SetBool("HeroLoadedFromDB", true);

				try
				{
					ObscuredPrefs.Save();
				}
				catch (Exception exp)
				{
					Debug.LogError("Can't save user database data: " + exp.Message);
				}
			
				if (global.messageBoxController != null && global.messageBoxController.registration != null) 
				{
					global.messageBoxController.registration.OnSignUpSuccess();
				}
    	    }
        }
		
		yield return null;
    }

    public void onMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
    {
		@global.gameController.SendMetric("Player", "BuyIapSuccess", pvi.ItemId);
		
		// выводим сообщение, что покупка удалась
		if (global.messageBoxController != null) 
		{
			global.messageBoxController.HideAll();
			global.messageBoxController.ShowStandart(LocalizationController.GetText("MessageBox.Header"), LocalizationController.GetText("OutOfMoneyMessageBox.MessageBox.BuySuccess"));
			
			if (global.messageBoxController.outOfMoney != null) 
			{
				global.messageBoxController.outOfMoney.OnPurchaseSuccess();
			}
		}
      
        string itemId = string.IsNullOrEmpty(pvi.ItemId) ? "unknown" : pvi.ItemId;
        string transactionId = "unknown";

        if (extra.ContainsKey("orderId")) 
        {
            transactionId = extra["orderId"];
        }
        
        AddRealBuyLog(itemId, transactionId);
    }

    public void onMarketPurchaseCancelled(PurchasableVirtualItem pvi)
    {
				@global.gameController.SendMetric("Player", "BuyIapCanceled", pvi.ItemId);

		if (global.messageBoxController != null && global.messageBoxController.outOfMoney != null) 
		{
			global.messageBoxController.outOfMoney.OnPurchaseCanceled();
		}
    }

    public static void onUnexpectedStoreError(int errorCode)
    {
        Debug.LogError("[OnBuyCoins] Unexcepted error code: " + errorCode);

		@global.gameController.SendMetric("Player", "BuyIapUnexceptedError", errorCode);
		
		@global.gameController.GetDBUser().AddRealBuyFailedLog(string.Format("{0}", errorCode));
		
		// выводим сообщение, что покупка не удалась
		if (global.messageBoxController != null) 
		{
			global.messageBoxController.HideAll();
			global.messageBoxController.ShowStandart(LocalizationController.GetText("Error"), 
                string.Format("{0}: {1}", LocalizationController.GetText("OutOfMoneyMessageBox.MessageBox.Error"), errorCode));
			
			if (global.messageBoxController.outOfMoney != null) 
			{
				global.messageBoxController.outOfMoney.OnPurchaseFailed();
			}
		}
    }
    
    public void AddRealBuyLog(string itemId, string transactionId)
    {
        DateTime serverDT = GetServerDateTime();

        transactionId = transactionId.Replace('-', '*');
        transactionId = transactionId.Replace('&', '+');

        string buyLog = string.Format("{0}_{1}_{2}_{3}", itemId, transactionId, GetMoney(), serverDT.ToString());

        SetSettingsValueForKey(string.Format("RBL{0}", GetSettingsValueAsInt(METRIC.REAL_BUY_LOG_INDEX)), buyLog);

        IncrementSettingsValueForKey(METRIC.REAL_BUY_LOG_INDEX, 1, Utils.MAX_REAL_BUY_LOG);

        UpdateSettings();
    }

    public void AddRealBuyFailedLog(string errorCode)
    {      
        DateTime serverDT = GetServerDateTime();
        
        errorCode = errorCode.Replace('-', '*');
        errorCode = errorCode.Replace('&', '+');

        string buyLog = string.Format("{0}_{1}", errorCode, serverDT.ToString());
        
        SetSettingsValueForKey(string.Format("RBFL{0}", GetSettingsValueAsInt(METRIC.REAL_BUY_FAILED_LOG_INDEX)), buyLog);
        
        IncrementSettingsValueForKey(METRIC.REAL_BUY_FAILED_LOG_INDEX, 1, Utils.MAX_REAL_BUY_FAILED_LOG);

        UpdateSettings();
    }

    void OnDestroy()
    {
        StoreEvents.OnMarketPurchase -= onMarketPurchase;
        StoreEvents.OnMarketPurchaseCancelled -= onMarketPurchaseCancelled;
        StoreEvents.OnUnexpectedStoreError -= onUnexpectedStoreError;
    }
	
	/* settings */
	
	// prefs
	public string GetSettingsValue(string key)
	{
		if (settingsMap.ContainsKey(key))
		{
			return (string)settingsMap[key];
		}
		
		return string.Empty;
	}

	public int GetSettingsValueAsInt(string key)
	{
		if (settingsMap.ContainsKey(key))
		{
			return Convert.ToInt32((string)settingsMap[key]);
		}
		
		return 0;
	}

	public void SetSettingsValueForKey(string key, string value)
	{
		settingsMap[key] = value;

		IncrementBlocked(key);
	}
	
	public void IncrementSettingsValueForKey(string key, int value, int max)
	{
        string s = string.Format("{0}", value);

		if (settingsMap.Contains(key))
		{
            string text = (string)settingsMap[key];

            if (text.Trim() == string.Empty)
            {
                text = s;
            }

            int val = int.Parse(text);
            val++;

            if (max > 0 && val >= max)
            {
                val = 0;
            }

            s = string.Format("{0}", val);
		}

        settingsMap[key] = s;
		
		IncrementBlocked(key);
	}

	public void IncrementSettingsValueForKey(string key)
	{
        IncrementSettingsValueForKey(key, 1, 0);
	}
	
	private void IncrementBlocked(string key)
	{
		if (key == METRIC.CHEAT_BLOCKED)
		{
			return;
		}

		if (key.Contains("Metric.FSocial."))
		{
			IncrementSettingsValueForKey(METRIC.CHEAT_BLOCKED);
		}
	}
	
	public string GetVIPDateEndText(string dateExpiredText)
	{
		if (dateExpiredText == null || string.IsNullOrEmpty(dateExpiredText))
		{
			return string.Empty;
		}
		
		DateTime expired = DateTime.Parse(dateExpiredText);

		if (expired == DateTime.MinValue)
		{
			return string.Empty;
		}
		
		DateTime serverDateTime = gameController.GetDBUser().GetServerDateTime();
		
		if (expired > serverDateTime)
		{
			TimeSpan ts = expired - serverDateTime;

			if (ts.Days > 0)
			{
				return string.Format("{0} {1}", ts.Days, LocalizationController.GetText("DB.Item.ExpiredDateDay"));
			}
			else if (ts.Hours > 0)
			{
				return string.Format("{0} {1}", ts.Hours, LocalizationController.GetText("DB.Item.ExpiredDateHour"));
			}
		}
		
		return string.Format("{0} {1}", 0, LocalizationController.GetText("DB.Item.ExpiredDateHour"));
	}

    private void DecodeQuests(string settingsData)
    {
        string myString = settingsData.Trim();
        
        if (myString == string.Empty)
        {
            return;
        }

        Quest[] quests = gameController.GetQuests();

        string[] splittedSettings = myString.Split(',');

        for (int i = 0; i < splittedSettings.Length; i++)
        {
            if (splittedSettings[i] != string.Empty)
            {
                int id = Convert.ToInt32(splittedSettings[i]) - 1;

                if (id >= 0 && id < quests.Length)
                {
                    quests[id].SetFinished(true);
                }
            }
            else
            {
                Debug.LogError("error: empty parameters is settings!");
            }
        }
    }

    private string EncodeQuests()
    {
        string result = string.Empty;

        Quest[] quests = gameController.GetQuests();

        for (int i = 0; i < quests.Length; i++)
        {
            if (quests[i].IsFinished())
            {
                if (result != string.Empty)
                {
                    result = string.Format("{0},{1}", result, i + 1);
                }
                else
                {
                    result = string.Format("{0}", i + 1);
                }
            }
        }

        return result;
    }


	private void DecodeSettings(string settingsData)
	{
		string myString = settingsData.Trim();

		if (myString == string.Empty || myString == "0")
		{
			return;
		}
		
		settingsMap.Clear();
		
		string[] splittedSettings = myString.Split('&');
		
		for (int i = 0; i < splittedSettings.Length; i++)
		{
			if (splittedSettings[i] != string.Empty)
			{
				string[] keyPair = splittedSettings[i].Split('-');

				if (keyPair.Length == 2 && keyPair[0] != string.Empty && keyPair[1] != string.Empty)
				{
					settingsMap[keyPair[0]] = keyPair[1];
				}
				else
				{
					Debug.LogError("error: invalid parameters is settings. Count = " + keyPair.Length);
				}
			}
			else
			{
				Debug.LogError("error: empty parameters is settings!");
			}
		}
	}

	private string EncodeSettings()
	{
		string res = string.Empty;

		foreach (string key in settingsMap.Keys)
		{
			string value = (string)settingsMap[key];

			if (res != string.Empty)
			{
				res = res + "&";
			}			

			res = res + string.Format("{0}-{1}", key, value);
		}

		return res;
	}
}
