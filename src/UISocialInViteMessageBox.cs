/*
 * Shows the box using only the base UIMessageBox behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using Facebook.Unity;

public class UISocialInViteMessageBox : UIMessageBox {

    protected override void Show() {
        base.Show();
    }
}
