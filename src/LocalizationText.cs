/*
 * Serves the interface texts of the current language from the Localization table in Resources:
 * tab-separated lines of a key and its texts, the first line naming the language of each column.
 * A key without a text gives back the key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LocalizationText
{
    public static event Action OnChangeLanguage = delegate { };

    private static string language = "EN";
    private static Dictionary<string, Dictionary<string, string>> texts;

    public static void SetLanguage(string languageCode)
    {
        language = languageCode;
        OnChangeLanguage();
    }

    public static string GetLanguage()
    {
        return language;
    }

    public static string GetText(string key)
    {
        if (texts == null)
        {
            LoadTexts();
        }
        string text;
        return texts[language].TryGetValue(key, out text) ? text : key;
    }

    private static void LoadTexts()
    {
        string[] lines = Resources.Load<TextAsset>("Localization").text.Replace("\r", "").Split('\n');
        string[] languages = lines[0].Split('\t');
        texts = new Dictionary<string, Dictionary<string, string>>();
        for (int column = 1; column < languages.Length; column++)
        {
            texts[languages[column]] = new Dictionary<string, string>();
        }
        for (int i = 1; i < lines.Length; i++)
        {
            string[] cells = lines[i].Split('\t');
            for (int column = 1; column < cells.Length; column++)
            {
                texts[languages[column]][cells[0]] = cells[column];
            }
        }
    }
}
