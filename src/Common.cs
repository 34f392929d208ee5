using System.Globalization;
using UnityEngine;

/// <summary>
/// Game-wide state and settings: the players, the mode and stage being played, the device's
/// language and country, and the prices and rewards that the screens share.
/// </summary>
public static class Common
{
    public static UserInfo mainUserInfo;
    public static UserInfo rivalUserInfo;

    public static GamePlayMode gamePlayMode = GamePlayMode.Single_Stage;
    public static StageData currentStageData;

    /// <summary>The device's country ("none" when it has none) and whether the GDPR applies, as
    /// last stored; unknown counts as yes.</summary>
    public static string gdprCountryCode = "none";
    public static bool isGDPRCountry = true;

    public static int maxStageCountPerGroup = 10;
    /// <summary>Seconds a loading panel stays before it closes itself.</summary>
    public static float LoadingWaitingTime = 10.0f;

    public static int skinColorChangeCost = 500;
    public static bool isSkinColorChangeCoin = true;
    public static int hairColorChangeCost = 5;
    public static bool isHairColorChangeCoin = false;
    /// <summary>0xRRGGBBAA, one per colour button.</summary>
    public static uint[] skinColors = { 0xF2D0B5FF, 0xD9A77EFF, 0xA8714AFF, 0x6B4226FF };
    public static uint[] hairColors = { 0x1E1A17FF, 0x6B3E1FFF, 0xD8B45AFF, 0xB0321EFF };

    /// <summary>Gold per point of the mini game's score.</summary>
    public static int minigameAddGoldValue = 2;
    public static int stageClearBonusCoinReward = 100;

    public static int stageContinueCashValue = 10;
    public static int stageContinueAddBall = 3;
    public static int ad_stageContinueAddBall = 2;
    public static int stageContinueAddTime = 10;
    public static int ad_stageContinueAddTime = 5;

    /// <summary>The language code sent with ad and promotion requests: "kr" for Korean, else "en".</summary>
    public static string GetDeviceLangByAds()
    {
        return Application.systemLanguage == SystemLanguage.Korean ? "kr" : "en";
    }

    /// <summary>The device language when the string tables have it, else English.</summary>
    public static LanguageType GetSystemLanguage()
    {
        LanguageType language;
        return System.Enum.TryParse(Application.systemLanguage.ToString(), out language) ? language : LanguageType.English;
    }

    public static void GetGDPRCountryCode()
    {
        gdprCountryCode = GetDeviceCountryCode();
        isGDPRCountry = Prefs.GetBoolean(PrefsKeys.is_GDPR_EU_Country, true);
    }

    public static void GetCountryCode()
    {
        mainUserInfo.countryCode = GetDeviceCountryCode();
    }

    /// <summary>Two letters, e.g. "DE", from the device's region.</summary>
    static string GetDeviceCountryCode()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        if (culture.IsNeutralCulture || string.IsNullOrEmpty(culture.Name))
            return "none";

        return new RegionInfo(culture.Name).TwoLetterISORegionName;
    }

    /// <summary>Loads from Resources; a missing resource gives null, logged when asked.</summary>
    public static Object ResourceLoad(string path, FileType fileType, bool isErrorLog = false)
    {
        Object resource = Resources.Load(path);

        if (resource == null && isErrorLog)
            Debug.LogError("Missing resource (" + fileType + ") : " + path);

        return resource;
    }
}
