/*
 * Builds a static key-to-text table for one chosen language from the locallanguageData section of
 * the Data/localString JSON asset, and looks strings up in it. Initialize must run before lookups;
 * until then every lookup falls back to the not-found marker or to the key itself.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Assets.Scripts.Util;

public class LocalStringDatabase : MonoBehaviour
{

    private static Dictionary<string, string> languages;
    public static string NOT_FOUND_STRING { get { return "[STRING]"; } }

    /// <summary>
    /// Rebuilds the table from scratch. When a row's column for langType cannot be read, its
    /// English column is used instead, and a repeated StrKey keeps the last row's text. Returns
    /// true whenever it completes.
    /// </summary>
    public static bool Initialize(LanguageType langType)
    {
        languages = new Dictionary<string, string>();
        TextAsset textAsset = Common.ResourceLoad("Data/localString", FileType.json, true) as TextAsset;
        JsonData jsonData = JsonMapper.ToObject(textAsset.text);
        jsonData = jsonData["locallanguageData"];
        Debug.Log(string.Format("Start LanguageData. Total Count [{0}] (Data/locallanguageData)", jsonData.Count));
        for (int i = 0; i < jsonData.Count; ++i)
        {
            try
            {
                languages[(string)jsonData[i]["StrKey"]] = (string)jsonData[i][langType.ToString()];
            }
            catch (System.Exception e)
            {
                languages[(string)jsonData[i]["StrKey"]] = (string)jsonData[i][LanguageType.English.ToString()];
            }
        }
        Debug.Log(string.Format("Complete LanguageData. Total Count [{0}] (Data/locallanguageData).", jsonData.Count));
        return true;
    }

    public static string GetString(string strKey)
    {
        string rt = LocalStringDatabase.NOT_FOUND_STRING;

        if ((null != languages) && languages.ContainsKey(strKey))
            rt = languages[strKey];

        // Turns each literal backslash-n sequence stored in the data into a real line break.
        return rt.Replace(@"\n", "\n");
    }

    public static string GetStringOrOrgString(string strKey)
    {
        string rt = LocalStringDatabase.NOT_FOUND_STRING;

        if ((null != languages) && languages.ContainsKey(strKey))
            rt = languages[strKey];

        // A missing key returns the key itself, without the line-break replacement; a translation
        // whose text is exactly the marker is treated the same way.
        if (rt == LocalStringDatabase.NOT_FOUND_STRING)
            return strKey;

        return rt.Replace(@"\n", "\n");
    }
}
