/*
 * Shows one character skin's name and stats and, when the box closes, selects that skin for the
 * user if their level allows it. Show reads the user's current skin, fills the texts through
 * SetSkin and tells the ScrollSnap child to show that skin. SetSkin is also the way the shown skin
 * changes afterwards. The ScrollSnap is looked up once and then cached.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class UISelectCharacterMessageBox : UIMessageBox {
    public Button left;
    public Button right;
    public Text name;
    public Text description;
    public Text expNeeded;

    private SelectCharacter[] characters;
    private ScrollSnap snap;
    private int currentSkin;

    protected override void Show() {
        base.Show();

        if (snap == null) {
            snap = GetComponentInChildren<ScrollSnap>();
        }

        SetSkin((int)@global.gameController.GetDBUser().GetSkinValue());
        snap.SetSkin(currentSkin);
    }

    private void UpdateSkin() {
        // The localisation key is built from the skin number, so skin 2 reads Character.2.
        name.text = LocalizationController.GetText(string.Format("Character.{0}", currentSkin));
        // Speed is shown as ten times the base forward speed plus the skin's bonus, cut to an int.
        string desc = string.Format("{0}: {1}\n{2}: {3}\n{4}: {5}\n{6}: {7}", 
                                    LocalizationController.GetText("Profile.PersonalData.Health"), @global.gameController.GetStartHealthForSkin((CHARACTER) currentSkin), 
                                    LocalizationController.GetText("Item.Abs.su"), (int)((Utils.MAX_FORWARD_SPEED + (float)@global.gameController.GetSpeedBonusForSkin((CHARACTER) currentSkin)) * 10.0f), 
                                    LocalizationController.GetText("Defense"), @global.gameController.GetStartDefenseForSkin((CHARACTER) currentSkin),
                                    LocalizationController.GetText("Level") , @global.gameController.GetLevelForSkin((CHARACTER) currentSkin));
        description.text = desc;
        // The experience-needed text is visible only while the user's level is below the skin's
        // level.
        expNeeded.gameObject.SetActive(@global.gameController.GetUserLevel() < @global.gameController.GetLevelForSkin((CHARACTER) currentSkin));
    }
    
    public void Left() {
    }
    
    public void Right() {
    }

    public void SetSkin(int skin) {
        currentSkin = skin;
        UpdateSkin();
    }

    public void OnClose() {
        // The snap check skips a close that comes before the first Show.
        if (snap != null && @global.gameController.GetUserLevel() >= @global.gameController.GetLevelForSkin((CHARACTER) currentSkin)) {
            // The skin number is passed as a string.
            @global.gameController.GetDBUser().SelectCharacter(string.Format("{0}", currentSkin));
            @global.panelController.SendMessageToCurrentPanel("UpdateCharacter");
        }
    }
}
