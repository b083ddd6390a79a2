/*
 * Holds a static phrase table for the player's language, loaded from the "languages" CSV text
 * resource. Russian systems get the Russian table; every other system language gets English.
 * Lookups through Get or Keys load the table lazily when it is empty, and Refresh reloads it. The
 * Awake of the singleton instance also loads it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Localizator : Singleton<Localizator>
{
    private static SystemLanguage currentLanguage;
    private static Dictionary<string, string> phrases = new Dictionary<string, string>();

    public static string[] Keys
    {
        get
        {
            CheckDictionary();
            return phrases.Keys.ToArray();
        }
    }

    void Awake()
    {
        InitDictionary();
    }

    static void CheckDictionary()
    {
        // An empty table counts as not loaded, so a language with no entries is reloaded on every
        // lookup.
        if (phrases.Count == 0)
            InitDictionary();
    }

    static void InitDictionary()
    {
        phrases.Clear();

        var language = Application.systemLanguage;

        switch (language)
        {
            case SystemLanguage.Russian:
                currentLanguage = SystemLanguage.Russian;
                break;

            default:
                currentLanguage = SystemLanguage.English;
                break;
        }

        var dict = LoadDictionary();
        // The outer key is the enum name, e.g. "Russian" or "English".
        phrases = dict[currentLanguage.ToString()];
    }

    static Dictionary<string,Dictionary<string, string>> LoadDictionary()
    {
        var textAsset = Resources.Load<TextAsset>("languages");

        if (textAsset == null || string.IsNullOrEmpty(textAsset.text))
        {
            Debug.LogError("LOCALIZATION: File not found! ");
            return null; 
        }

        Dictionary<string,Dictionary<string, string>> result = null;

        var rawContent = textAsset.text;
        var parser = new CSVParser();
        // result holds whatever the callback assigned by the time Parse returns, and stays null if
        // it was never called.
        parser.Parse(rawContent, (dict) =>
        {
            result = dict;
        });

        return result;
    }

    public static string Get(string index)
    {
        CheckDictionary();

        // A key with no translation is shown as the key text itself.
        if (!phrases.ContainsKey(index))
            return index;

        return phrases[index];
    }
		
	public static void Refresh()
	{
		InitDictionary();
	}
}
