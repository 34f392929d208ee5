/*
 * Holds one player's progress, money, equipment and owned parts, with LoadData reading them from
 * Prefs and SaveData writing them all back under matching PrefsKeys. Arrays and the five win
 * counts are kept as comma-separated text. LoadInts turns that text into int arrays whose lengths
 * come from the game database or the parts enum, so a save with fewer or more entries still loads.
 * Gold, cash, the stage index and the equipped indexes are ObscuredInt values, used through
 * implicit int conversions. The three ability totals are never stored: UpdateAbility rebuilds them
 * from the equipped items after a load and after each equip.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// A player's progress, money and equipment. The main player's is loaded from and saved to Prefs;
/// every change made through its methods is saved at once.
/// </summary>
public class UserInfo
{
    public string userUUID = string.Empty;
    public string countryCode = string.Empty;

    public ObscuredInt currentStageIndex;
    public int[] stageStars = new int[0];

    public int multiEasyWinCount;
    public int multiNormalWinCount;
    public int multiHardWinCount;
    public int multiCrazyWinCount;
    public int multiHellWinCount;

    public bool achievementFirstScore;
    public bool achievementFirstMiss;

    /// <summary>Sums of the equipped parts' values.</summary>
    public int powerAbility;
    public int curvedAbility;
    public int accuracyAbility;

    /// <summary>Indexed by PlayerPartsType: the item, or for Body and HairColor the colour.</summary>
    public ObscuredInt[] equipItemIndexs = new ObscuredInt[(int)PlayerPartsType.Max];
    public bool[] package = new bool[0];

    /// <summary>
    /// Changed only through SetUserGold and SetUserCash, which log the change and save.
    /// </summary>
    ObscuredInt userGold;
    ObscuredInt userCash;
    /// <summary>
    /// Owned parts, each kept as the enum member's name, an underscore and the index, so index 3 of
    /// a member named X is "X_3".
    /// </summary>
    HashSet<string> buyParts = new HashSet<string>();

    public void LoadData()
    {
        userGold = Prefs.GetInt(PrefsKeys.UserGold);
        userCash = Prefs.GetInt(PrefsKeys.UserCash);
        currentStageIndex = Prefs.GetInt(PrefsKeys.CurrentStageIndex);
        // Sized by the stage count in the game database, so every stage has a slot even when the
        // save holds fewer values.
        stageStars = LoadInts(PrefsKeys.StageStars, GameDataBase.GetInstance().stageDatase.Count);

        // Read in the order easy, normal, hard, crazy, hell, the same order SaveData joins them
        // in; changing one order without the other swaps the counts.
        int[] winCounts = LoadInts(PrefsKeys.MultiWinCounts, 5);
        multiEasyWinCount = winCounts[0];
        multiNormalWinCount = winCounts[1];
        multiHardWinCount = winCounts[2];
        multiCrazyWinCount = winCounts[3];
        multiHellWinCount = winCounts[4];

        achievementFirstScore = Prefs.GetBoolean(PrefsKeys.AchievementFirstScore, false);
        achievementFirstMiss = Prefs.GetBoolean(PrefsKeys.AchievementFirstMiss, false);

        // An empty stored list gives all zeros, so each type then has item 0 equipped, which
        // IsHaveParts counts as owned.
        int[] equips = LoadInts(PrefsKeys.EquipItemIndexs, (int)PlayerPartsType.Max);
        for (int i = 0; i < equips.Length; i++)
            equipItemIndexs[i] = equips[i];

        // RemoveEmptyEntries turns an empty stored string into an empty set instead of a set
        // holding one empty key.
        buyParts = new HashSet<string>(Prefs.GetString(PrefsKeys.BuyParts).Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries));
        package = LoadInts(PrefsKeys.Packages, GameDataBase.GetInstance().packageDatase.Count).Select(value => value != 0).ToArray();

        // Must come after the equipment is copied in, since the totals are summed from
        // equipItemIndexs.
        UpdateAbility();
    }

    /// <summary>
    /// Writes all stored fields on every call, so a public field changed directly, such as a win
    /// count, reaches Prefs only when this next runs.
    /// </summary>
    public void SaveData()
    {
        Prefs.SetInt(PrefsKeys.UserGold, userGold);
        Prefs.SetInt(PrefsKeys.UserCash, userCash);
        Prefs.SetInt(PrefsKeys.CurrentStageIndex, currentStageIndex);
        Prefs.SetString(PrefsKeys.StageStars, string.Join(",", stageStars));
        Prefs.SetString(PrefsKeys.MultiWinCounts, string.Join(",", multiEasyWinCount, multiNormalWinCount, multiHardWinCount, multiCrazyWinCount, multiHellWinCount));
        Prefs.SetBoolean(PrefsKeys.AchievementFirstScore, achievementFirstScore);
        Prefs.SetBoolean(PrefsKeys.AchievementFirstMiss, achievementFirstMiss);
        Prefs.SetString(PrefsKeys.EquipItemIndexs, string.Join(",", equipItemIndexs.Select(index => (int)index)));
        Prefs.SetString(PrefsKeys.BuyParts, string.Join(",", buyParts));
        Prefs.SetString(PrefsKeys.Packages, string.Join(",", package.Select(bought => bought ? 1 : 0)));
    }

    /// <summary>A stored comma list, padded with zeros (or cut) to the given length.</summary>
    static int[] LoadInts(string key, int length)
    {
        int[] values = new int[length];
        string[] stored = Prefs.GetString(key).Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);

        // E.g. length 5 with "3,1" stored gives {3, 1, 0, 0, 0}, and seven stored values keep the
        // first five; an entry that is not a number makes int.Parse throw.
        for (int i = 0; i < length && i < stored.Length; i++)
            values[i] = int.Parse(stored[i]);

        return values;
    }

    public int GetUserCoin()
    {
        return userGold;
    }

    public int GetUserCash()
    {
        return userCash;
    }

    /// <summary>Adds a signed amount; the reason goes to the log.</summary>
    public void SetUserGold(int value, string reason)
    {
        // A negative value spends; the ObscuredInt is read as int, added to, and stored back as a
        // new ObscuredInt.
        userGold = userGold + value;
        Debug.Log("Gold " + value + " (" + reason + ") : " + (int)userGold);
        SaveData();
    }

    public void SetUserCash(int value, string reason)
    {
        userCash = userCash + value;
        Debug.Log("Cash " + value + " (" + reason + ") : " + (int)userCash);
        SaveData();
    }

    public int GetEquipPartsIndex(PlayerPartsType partsType)
    {
        return equipItemIndexs[(int)partsType];
    }

    public void EquipPartsToPlayer(PlayerPartsType partsType, int index)
    {
        equipItemIndexs[(int)partsType] = index;
        UpdateAbility();
        SaveData();
    }

    public void BuyParts(PlayerPartsType partsType, int index)
    {
        // A set, so buying the same part again adds nothing.
        buyParts.Add(partsType + "_" + index);
        SaveData();
    }

    /// <summary>An equipped part counts as owned, so each type's first part is owned from the start.</summary>
    public bool IsHaveParts(PlayerPartsType partsType, int index)
    {
        return GetEquipPartsIndex(partsType) == index || buyParts.Contains(partsType + "_" + index);
    }

    void UpdateAbility()
    {
        powerAbility = curvedAbility = accuracyAbility = 0;

        foreach (KeyValuePair<PlayerPartsType, List<ItemData>> items in GameDataBase.GetInstance().itemdatas)
        {
            // Each type in the item table adds its equipped item's stats, and types absent from
            // the table add nothing; an equipped index past the end of that type's list throws.
            // E.g. equipped items with power 2, 4 and 1 give powerAbility 7.
            ItemData item = items.Value[GetEquipPartsIndex(items.Key)];
            powerAbility += item.power;
            curvedAbility += item.curved;
            accuracyAbility += item.accuracy;
        }
    }
}
