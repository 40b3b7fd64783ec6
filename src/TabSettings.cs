/*
 * Shows a settings window with toggles for shadows, quality, severance, blood and sound, plus a
 * mouse sensitivity slider. OnBecomeActive copies the stored values into fields, and the window
 * edits only those fields. OnBecomeInactive writes them all back and then calls
 * user.UpdateSettings once. Booleans are stored as the text "1" or "0" and sensitivity as
 * invariant-culture number text, so reading and writing must keep that format.
 */
using System;
using System.Globalization;
using UnityEngine;

public class TabSettings : BaseTab
{
    public GUISkin defaultSkin;

    private int windowId = 9007;

    private bool shadows = true;
    private bool highQuality = true;
    private bool sound = true;
    private bool severance = true;
    private bool blood = true;
    /// <summary>
    /// Fields start with these defaults and are overwritten from stored values whenever the tab
    /// becomes active.
    /// </summary>
    private float mouseSensitive = Utils.DEFAULT_MOUSE_SENSITIVE;

    public TabSettings()
    {
    }

    protected override void Init()
    {
        base.Init();
    }

    public override void DrawGUI()
    {
        if (user.IsBlocked())
        {
            return;
        }

        windowRect = GUI.Window(windowId, windowRect, WindowGUI, LocalizationController.GetText("Settings.Header"));
    }

    private void WindowGUI(int windowID)
    {
        // All controls are disabled while a message box is open, so they can't change behind it.
        GUI.enabled = !mainMenu.IsShowMessageBox();

        GUI.skin = mainMenu.defaultSkin;
        GUILayout.BeginHorizontal();
        GUILayout.Space(10);
        GUILayout.BeginVertical();

        GUI.skin = mainMenu.defaultSkinWithLabels;
        GUILayout.Label(LocalizationController.GetText("Settings.QualityHelp"), GUILayout.Height(32));

        GUI.skin = mainMenu.defaultSkin;
        GUILayout.BeginHorizontal();
        shadows = GUILayout.Toggle(shadows, LocalizationController.GetText("Settings.Shadows"));
        GUILayout.FlexibleSpace();
        severance = GUILayout.Toggle(severance, LocalizationController.GetText("Settings.Severance"), GUILayout.Width(200));
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        highQuality = GUILayout.Toggle(highQuality, LocalizationController.GetText("Settings.HighQuality"));
        GUILayout.FlexibleSpace();
        blood = GUILayout.Toggle(blood, LocalizationController.GetText("Settings.Blood"), GUILayout.Width(200));
        GUILayout.EndHorizontal();
        GUILayout.Space(10);

        sound = GUILayout.Toggle(sound, LocalizationController.GetText("Settings.Sound"));
        GUILayout.BeginHorizontal();
        // F1 rounds only the shown value to one decimal, so 2.46 shows as 2.5 while the field
        // keeps the full value.
        GUILayout.Label(string.Format("{0}: {1:F1}", LocalizationController.GetText("Settings.MouseSensitive"), mouseSensitive));
        GUILayout.Space(5);
        // The slider limits new values to the range 1 to 8.
        mouseSensitive = GUILayout.HorizontalSlider(mouseSensitive, 1f, 8f, GUILayout.Width(100));
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        // The language button is hidden when gameController.isVK is set.
        if (!gameController.isVK)
        {
            GUILayout.Space(15);
            GUI.skin = mainMenu.smallGreenSkin;

            GUILayout.BeginHorizontal();
            if (GUILayout.Button(LocalizationController.GetText("Settings.ChangeLanguage")))
            {
                mainMenu.ShowSelectLanguageMessageBox(LocalizationController.GetText("MessageBox.SelectLanguage.Header"), string.Empty, 300, 200);
            }
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
        }


        // The console button appears only when gameController.showConsole is set.
        if (gameController.showConsole)
        {
            GUILayout.BeginHorizontal();
            GUI.skin = mainMenu.smallGreenSkin;

            if (GUILayout.Button("Console"))
            {
                mainMenu.ShowConsoleMessageBox();
            }
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
        }

        GUILayout.EndVertical();
        GUILayout.EndHorizontal();
    }


    public override void OnBecomeActive()
    {
        base.OnBecomeActive();
        gameController.SendScreenMetric("Tab.Settings");

        string settings = user.GetSettingsValue(SETTINGS.SHADOWS);
        // A missing setting, read as empty, means on, and any value other than "1", such as "0",
        // means off; the same rule applies to each toggle below.
        if (settings == string.Empty || settings == "1")
        {
            shadows = true;
        }
        else
        {
            shadows = false;
        }

        settings = user.GetSettingsValue(SETTINGS.HIGHQUALITY);
        if (settings == string.Empty || settings == "1")
        {
            highQuality = true;
        }
        else
        {
            highQuality = false;
        }

        settings = user.GetSettingsValue(SETTINGS.SEVERANCE);
        if (settings == string.Empty || settings == "1")
        {
            severance = true;
        }
        else
        {
            severance = false;
        }

        settings = user.GetSettingsValue(SETTINGS.BLOOD);
        if (settings == string.Empty || settings == "1")
        {
            blood = true;
        }
        else
        {
            blood = false;
        }

        settings = user.GetSettingsValue(SETTINGS.SOUND);
        if (settings == string.Empty || settings == "1")
        {
            sound = true;
        }
        else
        {
            sound = false;
        }

        settings = user.GetSettingsValue(SETTINGS.MOUSE_SENSITIVE);
        if (settings == string.Empty)
        {
            mouseSensitive = Utils.DEFAULT_MOUSE_SENSITIVE;
        }
        else
        {
            mouseSensitive = (float)Convert.ToDouble(settings, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Every setting is written on each deactivation, changed or not, before a single
    /// UpdateSettings call.
    /// </summary>
    public override void OnBecomeInactive()
    {
        if (shadows)
        {
            user.SetSettingsValueForKey(SETTINGS.SHADOWS, "1");
        }
        else
        {
            user.SetSettingsValueForKey(SETTINGS.SHADOWS, "0");
        }

        if (highQuality)
        {
            user.SetSettingsValueForKey(SETTINGS.HIGHQUALITY, "1");
        }
        else
        {
            user.SetSettingsValueForKey(SETTINGS.HIGHQUALITY, "0");
        }

        if (severance)
        {
            user.SetSettingsValueForKey(SETTINGS.SEVERANCE, "1");
        }
        else
        {
            user.SetSettingsValueForKey(SETTINGS.SEVERANCE, "0");
        }

        if (blood)
        {
            user.SetSettingsValueForKey(SETTINGS.BLOOD, "1");
        }
        else
        {
            user.SetSettingsValueForKey(SETTINGS.BLOOD, "0");
        }

        if (sound)
        {
            user.SetSettingsValueForKey(SETTINGS.SOUND, "1");
        }
        else
        {
            user.SetSettingsValueForKey(SETTINGS.SOUND, "0");
        }

        // Invariant culture keeps the decimal point as '.', which matches the parse in
        // OnBecomeActive; the full float is stored, not the rounded label value.
        user.SetSettingsValueForKey(SETTINGS.MOUSE_SENSITIVE, string.Format(CultureInfo.InvariantCulture, "{0}", mouseSensitive));
        user.UpdateSettings();
    }
}
