/*
 * Base modal window used by the main menu and level controller: Init finds whichever owner exists,
 * Show stores the texts and centers the window, then calls the OnShow hook. DrawGUI draws it each
 * frame, keeps it focused and in front, and calls the overridable DrawWindow. The default layout
 * shows the message with a Close button that asks the owner to hide the box.
 */
using UnityEngine;

public class MessageBox
{
	public GUISkin skin;
	public string id = string.Empty;

	protected int width = 200;
	protected int height = 100;
	protected string header = string.Empty;
	protected string message = string.Empty;
	protected string messageOk = string.Empty;
	protected string nextControlName = string.Empty;

	private Rect windowRect;
	private int windowId;

	protected MainMenu mainMenu;
	protected LevelController levelController;

	public MessageBox()
	{
	}

	/// <summary>
	/// Must run before the box is drawn, since Close needs one of these owners to hide the box; if
	/// neither is found, Close does nothing.
	/// </summary>
	public void Init()
	{
		mainMenu = UnityEngine.Object.FindObjectOfType(typeof(MainMenu)) as MainMenu;
		levelController = UnityEngine.Object.FindObjectOfType(typeof(LevelController)) as LevelController;
	}

	public void Show(string headerText, string messageText, int w, int h, string okText)
	{
		width = w;
		height = h;
		header = headerText;
		message = messageText;
		messageOk = okText;
		// Integer halves center the window; on a 1024 by 768 screen a 360 by 340 box sits at (332,
		// 214).
		windowRect = new Rect(Screen.width / 2 - width / 2, Screen.height / 2 - height / 2, width, height);

		OnShow();
	}
	
	protected virtual void OnShow()
	{
	}

	public virtual void Update()
	{		
	}

	public void DrawGUI()
	{
		GUI.skin = global.gameController.messageBoxSkin;
		windowRect = GUI.Window(windowId, windowRect, WindowGUI, header, "window");
	}

	void WindowGUI(int windowID)
	{
		GUILayout.Space(10);

		GUI.FocusWindow(windowId);
		GUI.BringWindowToFront(windowId);

		DrawWindow();
	}

	protected virtual void DrawWindow()
	{
		GUI.skin = global.gameController.menuSkin;

		GUILayout.BeginVertical();
		
		GUILayout.BeginHorizontal();
			GUILayout.Label(message);
		GUILayout.EndHorizontal();

		GUILayout.FlexibleSpace();
		
		GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			if (GUILayout.Button(LocalizationController.GetText("Button.Close"), GUILayout.Width(110)))
			{
				// The main menu is preferred; the level controller is used only when no main menu
				// was found.
				if (mainMenu != null)
				{
					mainMenu.HideMessageBox();
				}
				else if (levelController != null)
				{
					levelController.HideMessageBox();
				}
			}
		GUILayout.EndHorizontal();

		GUILayout.EndVertical();
	}

	/// <summary>
	/// The base version only changes the height and re-centers the window; the two-argument form
	/// keeps the current height.
	/// </summary>
	public virtual void SetMessageBoxResult(DBError result, string errorPrefix, int newHeight)
	{
		height = newHeight;
		windowRect = new Rect(Screen.width / 2 - width / 2, Screen.height / 2 - height / 2, width, height);
	}

	public virtual void SetMessageBoxResult(DBError result, string errorPrefix)
	{
		SetMessageBoxResult(result, errorPrefix, height);
	}

	public void SetNextControlName(string name)
	{
		this.nextControlName = name;
	}

	public string GetNextControlName()
	{
		return nextControlName;
	}
}
