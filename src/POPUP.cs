 /// <summary>
 /// Names the popup identifiers, from language selection and welcome through level-up, quest
 /// completion, forced update, rating and network error. Each value is the text that a popup lookup
 /// must match.
 /// </summary>
 public class POPUP {
    public static string SELECT_LANGUAGE = "Popup.SelectLanguage";
    public static string WELCOME = "Popup.Welcome";
    public static string PASSWORD = "Popup.Password";
    public static string SOCIAL_INVITE = "Popup.SocialInvite";
    public static string NEWS = "Popup.News";
    public static string LEVEL_UP = "Popup.LevelUp";
    public static string DEFAULT_WEAPON = "Popup.DefaultWeapon";
    public static string QUEST_FINISHED = "Popup.QuestFinished";
    public static string FORCE_UPDATE = "Popup.ForceUpdate";
    public static string RATE_US = "Popup.RateUs";
    public static string NETWORK_ERROR = "Popup.NetworkError";
}
