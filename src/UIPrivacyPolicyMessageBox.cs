/*
 * Privacy-policy popup that fills its text once, on the first Show, from a bundled resource. It
 * turns h2 and h3 headings into italics and drops paragraph tags; later openings keep the loaded
 * text.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
 
public class UIPrivacyPolicyMessageBox : UIMessageBox
{
    public Text privacyText;

    protected override void Show()
    {
        base.Show();
        if (String.IsNullOrEmpty(privacyText.text))
        {
            TextAsset txt = UnityEngine.Resources.Load("Localization/PrivacyPolicyEng") as TextAsset;
            if (txt == null)
            {
                Debug.LogError("error - privacy is not found!");
                return;
            }

            String s = txt.text;
            s = s.Replace("<h2>", "<i>");
            s = s.Replace("</h2>", "</i>");
            s = s.Replace("<h3>", "<i>");
            s = s.Replace("</h3>", "</i>");
            s = s.Replace("<p>", string.Empty);
            s = s.Replace("</p>", string.Empty);
            privacyText.text = s;
        }
    }
}
