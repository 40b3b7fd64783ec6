/*
 * Lets the player set up a multiplayer room. Dropdowns and a toggle mirror the network
 * controller's game mode, player limit, bot count and level limit, and a horizontal strip of arena
 * rows marks the selected arena. Show fills everything from the current controller values, each
 * change handler writes one value straight back, and OnStart launches the fight. UpdateArenas only
 * moves the selected-arena marker on the existing rows, while OnClose destroys the rows.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICreateBattleMessageBox : UIMessageBox
{

    public RectTransform content;
    public GameObject rowPrefab;

    public Dropdown gameModeDropdown;
    public Text gameModeDropdownText;

    public Dropdown maxPlayersDropdown;
    public Text maxPlayersDropdownText;

    public Dropdown maxBotsDropdown;
    public Text maxBotsDropdownText;

    public Toggle levelToggle;

    public Text battleName;

    protected override void Show()
    {
        base.Show();

        Arena selectedArena = @global.gameController.GetSelectedArena();

        // Option labels come from the localization keys GameMode.0, GameMode.1 and so on, so the
        // option order must match the GAME_MODE numbering used below.
        for (int i = 0; i < gameModeDropdown.options.Count; i++)
            gameModeDropdown.options[i].text = LocalizationController.GetText(string.Format("GameMode.{0}", i));

        gameModeDropdown.value = (int)@global.networkController.gameMode;
        gameModeDropdownText.text = LocalizationController.GetText(string.Format("GameMode.{0}", (int)@global.networkController.gameMode));

        // Player options start at two: option i reads i + 2, so a limit of 4 selects option 2.
        // OnMaxPlayersChanged reverses this mapping.
        for (int i = 0; i < maxPlayersDropdown.options.Count; i++)
            maxPlayersDropdown.options[i].text = string.Format("{0}", i + 2);

        maxPlayersDropdown.value = @global.networkController.maxPlayers - 2;
        maxPlayersDropdownText.text = string.Format("{0}", @global.networkController.maxPlayers);

        // Bot options are zero-based, so the option index and the bot count are the same number.
        for (int i = 0; i < maxBotsDropdown.options.Count; i++)
            maxBotsDropdown.options[i].text = string.Format("{0}", i);

        maxBotsDropdown.value = @global.networkController.botCount;
        maxBotsDropdownText.text = string.Format("{0}", @global.networkController.botCount);

        levelToggle.isOn = @global.networkController.roomLevelLimitEnabled;

        GameObject newRow = null;
        UIArenaRow arenaRow = null;
        float positionX = 0;

        Arena[] arenas = @global.gameController.GetArenaArray();

        // Arena rows run left to right, 230 units apart, in the order GetArenaArray returns them.
        foreach (Arena arena in arenas)
        {
            newRow = (GameObject)Instantiate(rowPrefab, new Vector3(positionX, 0, 0), Quaternion.identity);

            newRow.transform.SetParent(content.transform, false);

            arenaRow = newRow.GetComponent<UIArenaRow>();
            arenaRow.description.text = arena.GetLocalizedName();
            arenaRow.arena = arena;
            arenaRow.image.sprite = arena.previewImage;
            // Only the row whose arena equals the selected one shows its title.
            arenaRow.title.gameObject.SetActive( selectedArena == arena );

            positionX += 230;
        }

        @global.gameController.UpdateFontForObject(content.transform);
    }

    public void UpdateArenas()
    {
        Arena selectedArena = @global.gameController.GetSelectedArena();

        UIArenaRow[] rows = content.GetComponentsInChildren<UIArenaRow>(true);
        foreach (UIArenaRow row in rows)
        {
            row.title.gameObject.SetActive(selectedArena == row.arena);
        }
    }

    public void OnGameModeChanged()
    {
        @global.networkController.gameMode = (GAME_MODE)gameModeDropdown.value;
    }


    public void OnMaxPlayersChanged()
    {
        @global.networkController.maxPlayers = maxPlayersDropdown.value + 2;
    }

    public void OnMaxBotsChanged()
    {
        @global.networkController.botCount = maxBotsDropdown.value;
    }

    public void OnBattleNameChanged()
    {
        @global.networkController.roomName = battleName.text;
    }


    public void OnClose()
    {
        UIArenaRow[] rows = content.GetComponentsInChildren<UIArenaRow>(true);
        for (int i = 0; i < rows.Length; i++)
        {
            Destroy(rows[i].gameObject);
        }
    }

    public void OnLevelLimitChanged()
    {
        @global.networkController.roomLevelLimitEnabled = levelToggle.isOn;
    }

    public void OnStart()
    {
        // When the reachability check returns true, the start is abandoned before any metric is
        // sent.
        if (@global.messageBoxController.ShowMessageBoxIfInternetIsNotReachable())
            return;

        @global.gameController.SendScreenMetric("Multiplayer.StartBattle");

        @global.gameController.StartNewFight();
    }

}
