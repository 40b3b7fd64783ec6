/*
 * Adds an update button that plays a click sound and calls Utils.OpenRateUs(false).
 */
using UnityEngine;

public class UIInvalidBattleVersionMessageBox : UIMessageBox {

    public void OnUpdate()
    {
        @global.panelController.menu.PlayButtonClickSound();
        Utils.OpenRateUs(false);
    }
}
