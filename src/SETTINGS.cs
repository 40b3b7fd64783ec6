 /// <summary>
 /// Defines short string keys for stored settings: arena, version, news, inventory cell counts, VIP
 /// and graphics toggles. It also covers sound, mouse sensitivity, severance, blood, language,
 /// auto-aim, name display and region selection. The keys are static and mutable, and each must
 /// stay unique.
 /// </summary>
 public class SETTINGS {
	public static string ARENA = "Arena";
	public static string VERSION = "Version";
	public static string NEWS = "News";
	public static string INVENTORY_CELL_COUNT = "ICount";
	public static string INVENTORY_ACTIVE_CELL_COUNT = "IACount";
	public static string VIP = "VIP";
    public static string SHADOWS = "S_Sh";
    public static string HIGHQUALITY = "S_Hq";
    public static string SPECULAR = "S_Sp";
    public static string SOUND = "S_So";
    public static string MOUSE_SENSITIVE = "S_Ms";
	public static string SEVERANCE = "S_Sv"; 
	public static string BLOOD = "S_Bl";
	public static string LANG = "S_La";
	public static string AUTO_AIM = "S_Aa";
    public static string SHOW_NAMES = "S_Np";
    public static string REGION_AUTO = "S_Ra";
    public static string REGION_ID = "S_Ri";
}
