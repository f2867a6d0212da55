/*
 * Works as a lazily created singleton. It picks a language code from the system language (zh_cn
 * for any Chinese, th_th for Thai, otherwise en_us), and a non-empty saved Language preference
 * overrides that choice. It publishes the code to AppConst, loads the Resources text asset of that
 * name, and parses it into key/value pairs that GetValue reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalizationManager
{
    private static LocalizationManager _instance;
    /// <summary>
    /// The first access runs the constructor, so the language file is loaded at that moment.
    /// </summary>
    public static LocalizationManager GetInstance
    {
        get
        {
            if(_instance == null)
            {
                _instance = new LocalizationManager();
            }
            return _instance;
        }
    }

    private const string chinese = "Chinese";
    private const string english = "English";
    private Dictionary<string, string> dic = new Dictionary<string, string>();

    public string language = string.Empty;

    public LocalizationManager()
    {
        if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional)
        {
            language = "zh_cn";
        }
        else if(Application.systemLanguage == SystemLanguage.Thai)
        {
            language = "th_th";
        }
        else
        {
            language = "en_us";           
        }
        if (PlayerPrefs.GetString("Language") != string.Empty)
        {
            language = PlayerPrefs.GetString("Language");
        }
        LuaFramework.AppConst.Language = language;

        // Resources.Load returns null when no asset has this name, so the next line then throws.
        TextAsset languageText = Resources.Load<TextAsset>(language);
        string txt = languageText.text;

        // Splits on '\n' only, so with CRLF files each value keeps a trailing '\r'.
        string[] words = txt.Split('\n');

        foreach (string w in words)
        {
            if (w == null) { continue; }
            string[] ss = w.Split('=');
            // Lines without '=' or with more than one are skipped; for example, "a=b=c" splits
            // into 3 parts. A repeated key makes Dictionary.Add throw.
            if(ss.Length == 2)
            {
                dic.Add(ss[0], ss[1]);
            }
        }
    }

    /// <summary>
    /// Returns null for an unknown key instead of throwing.
    /// </summary>
    public string GetValue(string key)
    {
        if(!dic.ContainsKey(key))
        {
            return null;
        }
        string value = null;
        dic.TryGetValue(key, out value);
        return value;
    }
}
