/*
 * Holds a static key-to-text table for the language in GameManager.Instance.defalutLanguage, built
 * from the languageData section of the game data JSON, and serves lookups with a not-found
 * fallback. The parameterless Initialize loads and parses the Data/data asset itself, while the
 * JsonData overload reuses a tree the caller has already parsed. Both overloads replace the whole
 * table, and lookups made before either runs return the marker or the key.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Assets.Scripts.Util;

public class StringDatabase : MonoBehaviour
{

    private static Dictionary<string, string> languages;
    public static string NOT_FOUND_STRING { get { return "[STRING]"; } }

    public static bool Initialize()
    {
        languages = new Dictionary<string, string>();
        TextAsset textAsset = Common.ResourceLoad("Data/data", FileType.json, true) as TextAsset;
        JsonData jsonData = JsonMapper.ToObject(textAsset.text);
        jsonData = jsonData["languageData"];
        Debug.Log(string.Format("Start LanguageData. Total Count [{0}] (Data/LanguageData)", jsonData.Count));
        for (int i = 0; i < jsonData.Count; ++i)
        {
            try
            {
                // If the configured language's column cannot be read for this row, the English
                // column is used instead; repeated StrKey values keep the last row's text.
                languages[(string)jsonData[i]["StrKey"]] = (string)jsonData[i][GameManager.Instance.defalutLanguage.ToString()];
            }
            catch (System.Exception e)
            {
                languages[(string)jsonData[i]["StrKey"]] = (string)jsonData[i][LanguageType.English.ToString()];
            }
        }
        Debug.Log(string.Format("Complete LanguageData. Total Count [{0}] (Data/LanguageData).", jsonData.Count));
        return true;
    }

    public static bool Initialize(JsonData data)
    {
        // Same loop as the parameterless overload without the asset load; data must contain a
        // languageData array.
        languages = new Dictionary<string, string>();

        JsonData jsonData = data["languageData"];
        Debug.Log(string.Format("Start LanguageData. Total Count [{0}] (Data/LanguageData)", jsonData.Count));
        for (int i = 0; i < jsonData.Count; ++i)
        {
            try
            {
                languages[(string)jsonData[i]["StrKey"]] = (string)jsonData[i][GameManager.Instance.defalutLanguage.ToString()];
            }
            catch (System.Exception e)
            {
                languages[(string)jsonData[i]["StrKey"]] = (string)jsonData[i][LanguageType.English.ToString()];
            }
        }
        Debug.Log(string.Format("Complete LanguageData. Total Count [{0}] (Data/LanguageData).", jsonData.Count));
        return true;
    }

    public static string GetString(string strKey)
    {
        string rt = StringDatabase.NOT_FOUND_STRING;

        if ((null != languages) && languages.ContainsKey(strKey))
            rt = languages[strKey];

        // Converts literal backslash-n text into real line breaks, so text stored as A\nB comes
        // back on two lines.
        return rt.Replace(@"\n", "\n");
    }

    public static string GetStringOrOrgString(string strKey)
    {
        string rt = StringDatabase.NOT_FOUND_STRING;

        if ((null != languages) && languages.ContainsKey(strKey))
            rt = languages[strKey];

        // Returns the key unchanged when no entry exists, skipping the line-break replacement.
        if (rt == StringDatabase.NOT_FOUND_STRING)
            return strKey;

        return rt.Replace(@"\n", "\n");
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
