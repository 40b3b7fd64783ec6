/*
 * Base for menu tabs. On Awake it sizes the window below a 64-pixel top strip, finds the network,
 * game and main menu controllers in the scene and caches the database user, and Update forwards to
 * Think each frame. Init, Think, the activation hooks and DrawGUI are virtual hooks for
 * subclasses. DrawHeader draws the full header: avatar, nickname field, build label, a money,
 * experience and level line and, on VK or mobile, the credits and VIP buttons. DrawLightHeader
 * draws only the stats row and those buttons, and both leave GUI.skin on the main menu default
 * skin.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class BaseTab : MonoBehaviour
{
    public GUISkin skin;
    public Texture2D loadingItemIcon;
	public Texture2D newIcon;
	protected NetworkController networkController;
	protected GameController gameController;
	protected MainMenu mainMenu;
	protected User user;
	protected Rect windowRect;

    private void Awake()
    {
        Init();
    }

	private void Update()
	{
		Think();
    }

    public void Resize()
    {
        // The rect starts 64 pixels down and is 64 pixels shorter, so it fills the screen under
        // the top strip; for example, a 1024x768 screen gives (0, 64, 1024, 704).
        windowRect = new Rect(0, 64, Screen.width, Screen.height - 64);
    }

    /// <summary>
    /// Runs once from Awake; an override that skips base.Init leaves the controller fields and user
    /// null.
    /// </summary>
    protected virtual void Init()
    {
        Resize();
	
        networkController = FindObjectOfType(typeof(NetworkController)) as NetworkController;
		if (networkController == null)
		{
			Utils.LogOut("error: func: BaseTab::Start(); NetworkController is not found!");
		}

		gameController = FindObjectOfType(typeof(GameController)) as GameController;
		if (gameController == null)
		{
			Utils.LogOut("error: func: BaseTab::Start(); GameController is not found!");
		}

		mainMenu = FindObjectOfType(typeof(MainMenu)) as MainMenu;
		if (mainMenu == null)
		{
			Utils.LogOut("error: func: BaseTab::Start(); MainMenu is not found!");
		}

		// The lookups above only log when a controller is missing and do not stop here, so this
		// call needs gameController to be set.
		user = gameController.GetDBUser();
    }

	protected virtual void Think()
	{
	}

    public virtual void OnBecomeActive()
    {
    }

    public virtual void OnBecomeInactive()
    {
    }

    public virtual void DrawGUI()
	{
	}

    protected void DrawHeader()
    {
        User user = gameController.GetDBUser();

        GUILayout.BeginVertical();
        GUILayout.Space(12);

        Texture2D avatar = user.GetAvatar();
        // Users without an avatar get the main menu's empty avatar instead.
        if (avatar == null)
        {
            avatar = mainMenu.emptyAvatar;
        }

        // On VK the avatar is drawn at fixed coordinates, with the border one pixel larger on each
        // side (64x64 at 33,59 around 62x62 at 34,60). The 76-pixel space below keeps the layout
        // text clear of it.
        if (gameController.isVK)
        {
            GUI.DrawTexture(new Rect(34, 60, 62, 62), avatar);
            if (mainMenu.avatarBorder != null)
                GUI.DrawTexture(new Rect(33, 59, 64, 64), mainMenu.avatarBorder);
        }

        GUILayout.BeginHorizontal();
        if (gameController.isVK == false)
        {
            GUILayout.Space(5);
        }
        else
        {
            GUILayout.Space(76);
        }

        GUILayout.BeginVertical();

        GUILayout.BeginHorizontal();

        GUILayout.Label(LocalizationController.GetText("Fights.Nick"));
        // The field allows at most 15 characters, and its value is written back to the game
        // controller on every GUI pass, so edits take effect while typing.
        gameController.SetNickName(GUILayout.TextField(gameController.GetNickName(), 15, GUILayout.Width(170)));

        GUI.skin = mainMenu.smallGreenSkin;
        if (GUILayout.Button(LocalizationController.GetText("Profile.PersonalData.ChangeNickName")))
        {
            if (gameController.IsNickChanged())
            {
                // нужно купить специальный предмет
                mainMenu.ShowBuyNickNameMessageBox(LocalizationController.GetText("MessageBox.BuyNickName.Header"), string.Empty, 360, 240);
            }
            else
            {
                // об этом кричать особо не надо
                mainMenu.ShowMessageBox(LocalizationController.GetText("MessageBox.BuyNickName.Header"), LocalizationController.GetText("MessageBox.BuyNickName.Empty"), 300, 180);
            }
        }
        // Resets the skin so only the change-nick button uses the green skin.
        GUI.skin = mainMenu.defaultSkin;

        GUILayout.FlexibleSpace();

        GUILayout.FlexibleSpace();

        GUILayout.Label(
            string.Format("{0} {1}", LocalizationController.GetText("Build"), gameController.version)
            );

        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();

        // Experience is shown against the amount needed for the next level; at level 3 it reads
        // current experience over GetExpirienceByLevel(4).
        ObscuredInt user_level = gameController.GetUserLevel();
        string text =
            string.Format("{0}: {1}  {2}: {3}/{4}  {5}: {6}",
            LocalizationController.GetText("Currency.Monets"), 
            user.GetMoney(), 
            LocalizationController.GetText("Item.Abs.eu"), 
            user.GetExpirience(),
            gameController.GetExpirienceByLevel(user_level+1),
            LocalizationController.GetText("Level"),
            user_level);

        if (gameController.isVK)
        {
            text = string.Format("{0} {1}", text, gameController.GetUserRank());
        }

        GUILayout.Label(
            text
            );

        GUILayout.FlexibleSpace();

        DrawOrangeButtons();

        GUILayout.EndHorizontal();

        GUILayout.EndVertical();

        GUILayout.EndHorizontal();

        GUILayout.EndVertical();

        GUI.skin = mainMenu.defaultSkin;
    }

    private void DrawOrangeButtons()
    {
        // The credits and VIP buttons are drawn only on VK or mobile; elsewhere this returns
        // before changing the skin.
        if (gameController.isVK == false && gameController.isMobile == false)
            return;

        GUI.skin = mainMenu.smallYellowSkin;
        if (GUILayout.Button(LocalizationController.GetText("Button.PayCredits")))
        {
            mainMenu.ShowPayCredidsMessageBox(LocalizationController.GetText("MessageBox.PayCredits.Header"), string.Empty, 850, 350);
        }

        string vipText = LocalizationController.GetText("MainMenu.GetVip");
        // A VIP user sees the end date on a disabled button, so the purchase branch cannot fire.
        // GUI.enabled is reset afterwards so that later controls stay clickable.
        if (gameController.GetDBUser().IsVip())
        {
            string dateText = gameController.GetDBUser().GetVIPDateEndText();
            vipText = string.Format("{0} {1}", LocalizationController.GetText("MainMenu.Vip"), dateText);
            GUI.enabled = false;
        }

        if (GUILayout.Button(vipText))
        {
            mainMenu.ShowBuyVipMessageBox(LocalizationController.GetText("MainMenu.GetVip"), LocalizationController.GetText("MessageBox.BuyVip.Text"), 410, 280);
        }

        GUI.enabled = true;
    }

    /// <summary>
    /// Unlike DrawHeader, this uses the user cached in Init and draws no avatar, nickname field or
    /// build label.
    /// </summary>
    protected void DrawLightHeader()
    {
        GUILayout.BeginHorizontal();

        ObscuredInt user_level = gameController.GetUserLevel();
        string text =
            string.Format("{0}: {1}  {2}: {3}/{4}  {5}: {6}",
            LocalizationController.GetText("Currency.Monets"),
            user.GetMoney(),
            LocalizationController.GetText("Item.Abs.eu"),
            user.GetExpirience(),
            gameController.GetExpirienceByLevel(user_level + 1),
            LocalizationController.GetText("Level"),
            user_level);

        if (gameController.isVK)
        {
            text = string.Format("{0} {1}", text, gameController.GetUserRank());
        }

        GUILayout.Label(
            text
            );

        GUILayout.FlexibleSpace();

        DrawOrangeButtons();

        GUILayout.EndHorizontal();

        GUI.skin = mainMenu.defaultSkin;
    }
}
