/*
 * Keeps one menu panel visible at a time and registers itself as the global panel controller. Each
 * Open method hides the current panel, calling its OnBecomeInactive, then shows the target panel
 * and calls its OnBecomeActive. Because of this, every panel handled here must carry a UIBaseTab
 * component. On its first Update it also sizes the market grid cells to the scroll view width and
 * screen aspect ratio.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelController : MonoBehaviour
{
	public UIMainMenu menu;
	public RectTransform mainMenu;
	public RectTransform profile;
	public RectTransform market;
	public RectTransform multiplayer;
	public RectTransform singleplayer;
	public RectTransform settings;
	public RectTransform rating;
	public RectTransform marketScrollView;
	public GameObject marketButtonGrid;

	private RectTransform currentPanel;
	private bool updateButtons;

	/// <summary>
	/// Hides the six other panels at startup so that only the main menu ends up active. Hiding the
	/// current panel does nothing here, because no panel is current yet.
	/// </summary>
	void Awake()
	{
		@global.panelController = this;
		HidePanel(profile);
		HidePanel(market);
		HidePanel(multiplayer);
		HidePanel(singleplayer);
		HidePanel(settings);
		HidePanel(rating);
		HideCurrentPanel();
		ShowPanel(mainMenu);
	}

	void Update()
	{
		// The flag makes the grid sizing below run only once, on the first frame, and not every
		// Update.
		if(!updateButtons)
		{
			updateButtons = true;

			GridLayoutGroup grid = marketButtonGrid.GetComponent<GridLayoutGroup>();

			float sizeRatio = (float)Screen.width / (float)Screen.height;

			// Three columns fill the scroll view minus 40; for a width of 1000 each cell is 320,
			// and a 16:9 screen (ratio about 1.78) takes the first branch, narrowing cells to 230.
			grid.cellSize = new Vector2(((marketScrollView.rect.width - 40) /3), grid.cellSize.y);

			if(sizeRatio >= 1.7f)
			{
				grid.cellSize = new Vector2(grid.cellSize.x - 90, grid.cellSize.y);
			}
			else if(sizeRatio >= 1.63f)
			{
				grid.cellSize = new Vector2(grid.cellSize.x - 70, grid.cellSize.y);
			} else if(sizeRatio >= 1.57f)
			{
				grid.cellSize = new Vector2(grid.cellSize.x - 50, grid.cellSize.y);
			} else if(sizeRatio >= 1.48f)
			{
				grid.cellSize = new Vector2(grid.cellSize.x - 30, grid.cellSize.y);
			} else if(sizeRatio >= 1.3f)
			{
			}

		}
	}

    public void OpenMainMenu()
    {
        @global.panelController.menu.PlayButtonClickSound();
        HideCurrentPanel();
		ShowPanel(mainMenu);
    }
	
	public void OpenProfile()
	{
        HideCurrentPanel();
		ShowPanel(profile);
	}
	
	public void OpenMarket()
	{
        HideCurrentPanel();
		ShowPanel(market);
	}

	public void OpenMultiplayer()
	{
        HideCurrentPanel();
		ShowPanel(multiplayer);
	}
	
	public void OpenSingleplayer()
	{
        HideCurrentPanel();
		ShowPanel(singleplayer);
	}
	
	public void OpenSettings()
	{
        HideCurrentPanel();
		ShowPanel(settings);
	}

    public void OpenRating()
    {
        HideCurrentPanel();
        ShowPanel(rating);
    }

    void HideCurrentPanel()
    {
        HidePanel(currentPanel);
        currentPanel = null;
    }
	
	/// <summary>
	/// A null panel is skipped, which lets HideCurrentPanel run safely before any panel has been
	/// shown.
	/// </summary>
	void HidePanel(RectTransform panel)
	{
		if (panel != null)
		{
			panel.GetComponent<UIBaseTab>().OnBecomeInactive();
			panel.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Sets currentPanel before activating the panel, so the next Open call hides this panel.
	/// </summary>
	void ShowPanel(RectTransform panel)
	{
		currentPanel = panel;
		currentPanel.gameObject.SetActive(true);
		currentPanel.GetComponent<UIBaseTab>().OnBecomeActive();
	}

    public void SendMessageToCurrentPanel(string message)
    {
        if (currentPanel != null)
        {
            // DontRequireReceiver lets the message reach panels that lack a matching method
            // without an error. Nothing is sent while no panel is current.
            currentPanel.gameObject.SendMessage(message, SendMessageOptions.DontRequireReceiver);
        }
    }
}
