using System;
using System.Collections.Generic;
using LitJson;

/// <summary>The flag image of each country code, from Resources "Data/countryCode".</summary>
public class CountryCodeDatabase
{
    private static Dictionary<string, string> flagNames;

    public static void Initialize()
    {
        flagNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        UnityEngine.TextAsset textAsset = Common.ResourceLoad("Data/countryCode", FileType.json, true) as UnityEngine.TextAsset;
        JsonData jsonData = JsonMapper.ToObject(textAsset.text)["countryCodeData"];

        for (int i = 0; i < jsonData.Count; ++i)
        {
            flagNames[(string)jsonData[i]["code"]] = (string)jsonData[i]["flag"];
        }
    }

    /// <summary>Any case of the code; an unknown code gives the "Unknown" flag.</summary>
    public static string GetNationalFlagName(string countryCode)
    {
        string flagName;
        if (flagNames != null && countryCode != null && flagNames.TryGetValue(countryCode, out flagName))
            return flagName;

        return "Unknown";
    }
}
