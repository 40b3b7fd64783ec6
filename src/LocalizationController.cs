/*
 * Static store of UI text, a bad-word list and bot name lists for one language. Load validates the
 * language, falling back to the game's default, and returns early if that language is already
 * loaded. It parses key=value lines from Resources/Localization/<language> into dictText, then
 * reloads the bad words and both name lists. GetText returns placeholder text until Load succeeds.
 * The bad-word list drives both detection and masking of chat text, and the name lists feed
 * GetRandomNickname.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal static class LocalizationController
{
    private static Dictionary<string, string> dictText = new Dictionary<string, string>();
    private static string language = string.Empty;
    private static List<string> badWords = new List<string>();
    private static List<string> maleNames = new List<string>();
    private static List<string> femaleNames = new List<string>();

    #region Public

    public static string GetText(string key)
    {
        string outText = string.Empty;

        // A key that is not loaded returns Utils.UNKNOWN_LOCALIZATION_TEXT rather than throwing.
        if (dictText.TryGetValue(key, out outText))
            return outText;
        else
            return Utils.UNKNOWN_LOCALIZATION_TEXT;
    }

    public static void Load(string languageName)
    {
        // Only Russian and English pass, and null or empty counts as invalid; anything else is
        // replaced by the game controller's default language.
        if (IsValidLanguage(languageName) == false)
            languageName = @global.gameController.GetDefaultLanguage();

        // language is set only after the asset loads, so a failed load keeps the previous
        // dictionary and a later call tries again.
        if (language == languageName)
            return;

        TextAsset textAsset = Resources.Load(string.Format("Localization/{0}", languageName)) as TextAsset;
        if (textAsset == null)
        {
            Debug.LogError(string.Format("error: func: LocalizationController::Load(); Unknown language selected: {0}", languageName));
            return;
        }

        dictText.Clear();
        language = languageName;

        // разбивает файл на строки
        string txt = textAsset.text;
        string[] lines = txt.Split('\n');
        foreach (string line in lines)
        {
            // Lines of zero or one character are treated as blank and skipped.
            if (line.Length > 1)
            {
                // Splits at the first '=', so later '=' signs stay in the text: "A=b=c" gives key
                // "A" and text "b=c". Only the text is trimmed, while the key is kept exactly as
                // written.
                int eqIndex = line.IndexOf('=');
                string key = string.Empty;
                string text = string.Empty;
                if (eqIndex >= 0)
                {
                    key = line.Substring(0, eqIndex);
                    text = line.Substring(eqIndex + 1, line.Length - eqIndex - 1);
                }

                if (key == string.Empty || text == string.Empty)
                {
                    Debug.LogError(string.Format("error: func: LocalizationController::Load(); Invalid text line: {0}", line));
                    continue;
                }

                // Keys must be unique. A duplicate is logged and its later text is kept.
                if (dictText.ContainsKey(key))
                    Debug.Log("ERROR KEY: " + key);
                dictText[key] = text.Trim();
            }
        }

        // These lists are reloaded only after the main text loads, because the early returns above
        // skip them.
        LoadBadWords(languageName);

        LoadNames(languageName, false);
        LoadNames(languageName, true);
    }

    public static bool IsValidLanguage(string lang)
    {
        if (string.IsNullOrEmpty(lang))
            return false;

        if (lang != LANGUAGE.RUSSIAN && lang != LANGUAGE.ENGLISH)
            return false;

        return true;
    }

    public static void LoadBadWords(string lang)
    {
        // Any language other than Russian uses the English list.
        TextAsset textAsset = Resources.Load(lang == LANGUAGE.RUSSIAN ? "Localization/BadWords" : "Localization/BadWordsEnglish") as TextAsset;
        if (textAsset == null)
        {
            Debug.LogError(string.Format("error: func: LocalizationController::Load(); Bad words dictionary is not found!"));
            return;
        }

        badWords.Clear();

        // разбивает файл на строки
        string txt = textAsset.text;
        string[] lines = txt.Split('\n');
        foreach (string line in lines)
        {
            if (line.Length > 1)
            {
                string word = line.Trim();
                badWords.Add(word);
            }
        }
    }

    /// <summary>
    /// Returns the position of the first matching bad word in list order, not the earliest position
    /// in the text, or -1 if none is found. The position refers to the lowercased text after
    /// removing the listed punctuation and '|', not to the original message.
    /// </summary>
    public static int IsHaveBadWordInMessage(string message, out string outBadWord)
    {
        message = message.ToLower();
        // стираем знаки препинания
        message = System.Text.RegularExpressions.Regex.Replace(message, "[.|,|_|\\-|+|=|?|`|~|:|;|!]", string.Empty);

        for (int i = 0; i < badWords.Count; i++)
        {
            int pos = message.IndexOf(badWords[i]);
            if (pos >= 0)
            {
                outBadWord = badWords[i];
                return pos;
            }
        }

        outBadWord = string.Empty;
        return -1;
    }

    /// <summary>
    /// Each match is replaced by the same number of '*' characters, so positions found in the
    /// lowercase copy also fit the original; a four-letter word becomes "****". Unlike the check
    /// above, punctuation is not stripped here.
    /// </summary>
    public static string ValidateChatMessage(string message)
    {
        string outMessage = message;

        message = message.ToLower();

        // заменяем мат на знаки
        for (int i = 0; i < badWords.Count; i++)
        {
            int pos = message.IndexOf(badWords[i]);
            while (pos >= 0)
            {
                string s = "*";
                for (int j = 1; j < badWords[i].Length; j++)
                {
                    s = string.Format("{0}*", s);
                }

                message = message.Remove(pos, badWords[i].Length).Insert(pos, s);
                outMessage = outMessage.Remove(pos, badWords[i].Length).Insert(pos, s);
                // The search resumes after the inserted stars, so masked text is not scanned
                // again.
                pos = message.IndexOf(badWords[i], pos + s.Length);
            }
        }

        return outMessage;
    }

    public static string GetLanguage()
    {
        return language;
    }

    public static void LoadNames(string lang, bool female)
    {
        // Languages other than Russian use the English name files, and the female flag switches to
        // the female file.
        string path = lang == LANGUAGE.RUSSIAN ? "Localization/MaleNames" : "Localization/MaleNamesEnglish";
        if (female)
            path = lang == LANGUAGE.RUSSIAN ? "Localization/FemaleNames" : "Localization/FemaleNamesEnglish";

        TextAsset textAsset = Resources.Load(path) as TextAsset;
        if (textAsset == null)
        {
            Debug.LogError(string.Format("error: func: LocalizationController::Load(); Names list is not found! Path: " + path));
            return;
        }

        // Only the list chosen by the flag is cleared, so both lists need a separate call, as Load
        // makes.
        if (female)
            femaleNames.Clear();
        else
            maleNames.Clear();

        // разбивает файл на строки
        string txt = textAsset.text;
        string[] lines = txt.Split('\n');
        foreach (string line in lines)
        {
            if (line.Length > 1)
            {
                if (female)
                    femaleNames.Add(line.Trim());
                else
                    maleNames.Add(line.Trim());
            }
        }
    }

    /// <summary>
    /// The integer Random.Range excludes its maximum, so the index stays inside the list. An empty
    /// list for the chosen gender falls through to "Bot".
    /// </summary>
    public static string GetRandomNickname(GENDER gender)
    {
        switch(gender)
        {
            case GENDER.male:
                if (maleNames.Count > 0)
                    return maleNames[UnityEngine.Random.Range(0, maleNames.Count)];
                break;
            case GENDER.female:
                if (femaleNames.Count > 0)
                    return femaleNames[UnityEngine.Random.Range(0, femaleNames.Count)];
                break;
            default:
                // Any other gender value picks male or female with equal odds, since Range(0, 2)
                // yields 0 or 1.
                int g = UnityEngine.Random.Range(0, 2);
                if (g == 0)
                    return GetRandomNickname(GENDER.male);
                else
                    return GetRandomNickname(GENDER.female);
        }

        return "Bot";
    }

    #endregion
}
