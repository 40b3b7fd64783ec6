/*
 * Starts buying its item as soon as it opens and then waits for the database result. OnShow marks
 * the purchase as pressed, calls BuyItem and sets a 20-second timeout. Update hands over to the
 * base timeout check only once a purchase has been pressed. The Close button stays disabled until
 * a result other than DBError.Unknown arrives or the timeout has passed.
 */
using UnityEngine;

public class DBBuyMessageBox : DBOperationMessageBox {
    protected float timeOut;
    protected bool buyPressed = false;
    protected DBError state = DBError.Unknown;
    
    protected override void OnShow() {
        buyPressed = true;
        mainMenu.GetGameController().BuyItem(item);
        timeOut = Time.time + 20f;
    }
    
    public override void Update() {
        if (buyPressed) {
            base.Update();
        }
    }
    
    protected override void DrawWindow() {
        GUI.skin = mainMenu.smallDefaultSkin;
        GUILayout.BeginVertical();
        GUILayout.BeginHorizontal();
        GUILayout.Label(message);
        GUILayout.EndHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUI.skin = mainMenu.smallDefaultSkin;
        GUI.enabled = (state != DBError.Unknown || timeOut < Time.time);
        if (GUILayout.Button(LocalizationController.GetText("Button.Close"), GUILayout.Width(110))) {
            mainMenu.HideMessageBox();
        }
        GUI.enabled = true;
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();
    }
    
    public override void SetMessageBoxResult(DBError result, string errorPrefix) {
        SetMessageBoxResult(result, errorPrefix, this.height);
    }
    
    public override void SetMessageBoxResult(DBError result, string errorPrefix, int newHeight) {
        base.SetMessageBoxResult(result, errorPrefix, newHeight);
        state = result;
        if (state != DBError.Unknown) {
            // The localisation key is the prefix followed by the numeric error code, so a prefix
            // of "DB.Item.Error" with code 14 would give "DB.Item.Error14".
            message = LocalizationController.GetText(errorPrefix + ((int)state));
        } else {
            message = messageOk;
        }
    }
}
