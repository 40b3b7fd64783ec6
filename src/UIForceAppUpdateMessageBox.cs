using UnityEngine;

public class UIForceAppUpdateMessageBox : UIMessageBox {

    /// <summary>
    /// Left empty so Escape cannot dismiss a forced update.
    /// </summary>
    public override void Think()
    {
        //do not close box by ESC
    }

    public void OnUpdate()
    {
        @global.panelController.menu.PlayButtonClickSound();
        Utils.OpenRateUs(false);
    }

}
