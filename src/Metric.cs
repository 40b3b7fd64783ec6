 /// <summary>
 /// Groups the string keys for stored counters, log channels and events. They cover run and level
 /// stats, social popup actions, rating and invites, training, console and frame-rate logs. They
 /// also cover a family of cheat-detection markers, chat-block records, purchase log indices and a
 /// backup entry. The fields are public static and not readonly, so any code can reassign a key at
 /// run time. Every read or write elsewhere must use these exact strings, and two entries sharing a
 /// value would collide.
 /// </summary>
 public class METRIC {
	public static string STATS_RUN_COUNTER = "RunCounter";
	public static string STATS_PLAYER_LEVEL = "PlLevel";
    public static string SOCIAL_POPUP_ADD_FRIENDS = "SocialPopup.AddFriends";
    public static string SOCIAL_POPUP_JOIN_GROUP = "SocialPopup.JoinGroup";
    public static string SOCIAL_POPUP_DATE = "SocialPopup.Date";
	public static string RATE_US = "SocialPopup.RateUs";
	public static string SOCIAL_INVITE = "SocialPopup.SocialInvite";

    public static string SOCIAL_TRANING = "Traning";
    public static string LOG_CONSOLE = "Log";
    public static string LOG_FPS = "Fps";

    public static string CHEAT_BLOCKED = "FSocial.Bl";
    public static string CHEAT_EXP = "FSocial.Exp";
    public static string CHEAT_SPEED_HACK = "FSocial.Sh";
    public static string CHEAT_SPEED_HACK2 = "FSocial.Snh";
    public static string CHEAT_MEMORY = "FSocial.Me";
    public static string CHEAT_DOUBLE = "FSocial.Do";
    public static string CHEAT_LOGIC = "FSocial.Lo";
    public static string CHEAT_APP = "FSocial.Ap";
    public static string CHEAT_DATE = "FSocial.Da";
    public static string CHEAT_INVENTORY = "Metric.Inventory";
    
    public static string CHAT_BLOCKED_DATE = "Chat.Cd";
    public static string CHAT_BLOCKED_TEXT = "Chat.Ct";
    
    public static string SOCIAL_CREDITS_WITH_MONEY = "Metric.Social.CreditsWithMoney";

    public static string BUY_LOG_INDEX = "Metric.BuyIndex";
    public static string REAL_BUY_LOG_INDEX = "RBuyIndex";
    public static string REAL_BUY_FAILED_LOG_INDEX = "RBuyFIndex";
    public static string BACKUP = "Backup";

    public static string DEBUG_LOG_ALERT = "Debug.Log.Alert";
}
