/// <summary>
/// Key names for values stored through Prefs in PlayerPrefs. Each key string equals its constant's
/// name, and changing one would lose any value already saved under it. Prefs.Initialize stores
/// ApplyPrivate and isAgreeGDPR as false the first time, and Common reads is_GDPR_EU_Country with
/// true as its default.
/// </summary>
public static class PrefsKeys
{
    public const string ApplyPrivate = "ApplyPrivate";
    public const string is_GDPR_EU_Country = "is_GDPR_EU_Country";
    public const string isAgreeGDPR = "isAgreeGDPR";
    public const string ReviewPopupShowCount = "ReviewPopupShowCount";
    public const string BGMOn = "BGMOn";
    public const string SFXOn = "SFXOn";
    public const string UserGold = "UserGold";
    public const string UserCash = "UserCash";
    public const string CurrentStageIndex = "CurrentStageIndex";
    public const string StageStars = "StageStars";
    public const string MultiWinCounts = "MultiWinCounts";
    public const string AchievementFirstScore = "AchievementFirstScore";
    public const string AchievementFirstMiss = "AchievementFirstMiss";
    public const string EquipItemIndexs = "EquipItemIndexs";
    public const string BuyParts = "BuyParts";
    public const string Packages = "Packages";
}
