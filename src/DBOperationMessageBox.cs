/*
 * Waits for the result of a database operation on one or two items passed to Show. OnShow starts a
 * 20-second timeout, and Update turns the state into DBError.ServerTimeOut once that time passes
 * with no result. SetMessageBoxResult stores the result and its localised message. A Close button
 * appears only after the state leaves DBError.Unknown.
 */
using UnityEngine;

public class DBOperationMessageBox : MessageBox {
    private float timeOut;
    protected Item item;
    protected Item item2;
    private DBError state = DBError.Unknown;
    
    protected override void OnShow() {
        timeOut = Time.time + 20f;
    }

    public override void Update() {
        // A timeOut of zero means a result has already been set, so the timeout check is skipped
        // after SetMessageBoxResult.
        if (state == DBError.Unknown && timeOut != 0 && timeOut < Time.time) {
            state = DBError.ServerTimeOut;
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
        if (state != DBError.Unknown) {
            if (GUILayout.Button(LocalizationController.GetText("Button.Close"), GUILayout.Width(110))) {
                mainMenu.HideMessageBox();
            }
        }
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
            // Unknown counts as success here and shows messageOk; any other code selects the
            // localised text for errorPrefix followed by the code's number.
            message = LocalizationController.GetText(errorPrefix + ((int)state));
        } else {
            message = messageOk;
        }
        timeOut = 0;
    }
    
    public void Show(string headerText, string messageText, int w, int h, string okText, Item dbItem) {
        item = dbItem;
        Show(headerText, messageText, w, h, okText);
    }

    public void Show(string headerText, string messageText, int w, int h, string okText, Item dbItem, Item dbItem2) {
        item = dbItem;
        item2 = dbItem2;
        Show(headerText, messageText, w, h, okText);
    }
}
