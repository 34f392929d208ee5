using UnityEngine;

/// <summary>
/// The game's saved settings, on top of PlayerPrefs. Every change is written at once, since the
/// app may be ended by killing its process.
/// </summary>
public static class Prefs
{
    /// <summary>On the first start the consent keys are stored as not given.</summary>
    public static void Initialize()
    {
        if (!PlayerPrefs.HasKey(PrefsKeys.ApplyPrivate))
            SetBoolean(PrefsKeys.ApplyPrivate, false);

        if (!PlayerPrefs.HasKey(PrefsKeys.isAgreeGDPR))
            SetBoolean(PrefsKeys.isAgreeGDPR, false);
    }

    public static bool GetBoolean(string key, bool defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
    }

    public static void SetBoolean(string key, bool value)
    {
        SetInt(key, value ? 1 : 0);
    }

    public static int GetInt(string key, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }

    public static string GetString(string key, string defaultValue = "")
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
        PlayerPrefs.Save();
    }
}
