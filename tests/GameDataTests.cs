/*
 * Tests GameDataBase after LoadGame: the tables it fills and its lookups for levels, shop and
 * package items, part items and stage rewards. The tests also cover the two string databases and
 * the JSON form of Packet_PlayerInfo. Every value checked comes from the game data that LoadGame
 * reads, so the expected numbers and names follow that data.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

public class GameDataTests : TestBase
{
    /// <summary>
    /// The singleton is fetched on every access, so each use sees the data from the latest
    /// LoadGame.
    /// </summary>
    static GameDataBase Data { get { return GameDataBase.GetInstance(); } }

    [Fact]
    public void LoadDataFillsEveryTableAndRegistersTheAchievements()
    {
        LoadGame();
        // Loading a second time must not duplicate entries. The nine achievements are still nine,
        // both in the tables and in UltimateMobileSettings, after two loads.
        LoadGame();

        Assert.Equal(PlayerPartsType.Gold, Data.stageDatase[0].rewardType);
        Assert.Equal(PlayerPartsType.Size, Data.stageDatase[1].rewardType);
        Assert.Equal(60, (int)Data.stageDatase[2].limitTime);
        Assert.Equal("ROOKIE", Data.stageGroupDatase[0].groupName);
        Assert.Equal(1.5f, Data.singleMiniDatase.windMin);
        Assert.Equal(3.0f, Data.singleMiniDatase.windMax);
        // The keys are ordered by enum value so that the comparison does not depend on dictionary
        // order. HairColor has no item table.
        Assert.Equal(new[] { PlayerPartsType.Hair, PlayerPartsType.Glasses, PlayerPartsType.Top, PlayerPartsType.Bottom, PlayerPartsType.Socks, PlayerPartsType.Shoes, PlayerPartsType.Ball },
            Data.itemdatas.Keys.OrderBy(type => type));
        Assert.True(Data.itemdatas[PlayerPartsType.Shoes][2].isPackage);
        Assert.Equal(4, Data.levelDatase.Count);
        Assert.Equal(ShopData.ChargeType.Gold, Data.shopDatase[2].type);
        Assert.True(Data.packageDatase[0].isNonConsume);
        Assert.Equal(RewardType.Dia, Data.dailyRewardItemDatabase[1].itemType);
        Assert.Equal(9, Data.achievementDatase.Count);
        Assert.Equal("lb_multi_wins", Data.leaderboardDatase[1].name);
        Assert.Equal(PlayerPartsType.Hair, Data.stageRewardDatase[2].partsType);
        Assert.Equal("1001", Data.velrovoGameID);
        Assert.Equal("http://localhost:8080/crosspromotion?lang=en&screen=col", Data.crossPromotionURL);
        Assert.Equal(9, UltimateMobileSettings.Instance.Achievements.Count);
    }

    [Fact]
    public void LevelLookupsHoldAtAndPastTheLastLevel()
    {
        LoadGame();

        // The level table has four levels, so level 4 and any level above it count as max.
        Assert.False(Data.IsMaxLevel(3));
        Assert.True(Data.IsMaxLevel(4));
        Assert.True(Data.IsMaxLevel(9));
        Assert.Equal(50f, Data.DisplayExp(2, 150));
        Assert.Equal(200f, Data.DisplayNextExp(2));
        // Past the last level, the next exp stays at level 4's 400 instead of failing.
        Assert.Equal(400f, Data.DisplayNextExp(4));
        Assert.Equal(400f, Data.DisplayNextExp(7));
    }

    [Fact]
    public void ItemLookupsFindKnownIdsAndAnswerNullOrMinusOneForUnknown()
    {
        LoadGame();

        Assert.Equal(60, (int)Data.GetShopDataByItemID("com.example.football.dia60").value);
        Assert.Null(Data.GetShopDataByItemID("com.example.football.unknown"));
        Assert.Equal(1, (int)Data.GetPackageDataByItemID("com.example.football.starterpack").index);
        Assert.Null(Data.GetPackageDataByItemID("com.example.football.unknown"));

        ItemData[] tops = Data.GetItemDatasByPartstype(PlayerPartsType.Top);
        // Overwriting an element of the returned array must not change the next lookup, so each
        // call returns a fresh array.
        tops[0] = null;
        Assert.NotNull(Data.GetItemDatasByPartstype(PlayerPartsType.Top)[0]);
        // Unlike the shop and package lookups, which return null for an unknown id, a part type
        // with no table throws.
        Assert.Throws<KeyNotFoundException>(() => Data.GetItemDatasByPartstype(PlayerPartsType.HairColor));

        // Hair item 1 is the reward of stage index 2, which matches the table check in the first
        // test. No stage gives item 2, which answers -1.
        Assert.Equal(2, Data.GetStageIndexToRewardItem(PlayerPartsType.Hair, 1));
        Assert.Equal(-1, Data.GetStageIndexToRewardItem(PlayerPartsType.Hair, 2));
    }

    [Fact]
    public void StringDatabaseReadsTheLanguageColumnAndFallsBackToEnglish()
    {
        // The column is chosen at Initialize from GameManager's language, so the language has to
        // be set first.
        GameManager.Instance.defalutLanguage = LanguageType.Korean;
        Assert.True(StringDatabase.Initialize());

        Assert.Equal("알림", StringDatabase.GetString("UI_DialogTitleMessage"));
        // This row has no Korean column.
        Assert.Equal("Enjoying the game?", StringDatabase.GetString("UI_ReviewTitle"));
        Assert.Equal("네트워크에 연결할 수 없습니다.\n잠시 후 다시 시도해 주세요.", StringDatabase.GetString("SYSTEM_MSG_UnableConnectNetwork"));
        // A missing key gives the placeholder "[STRING]". GetStringOrOrgString gives back the key
        // itself instead.
        Assert.Equal("[STRING]", StringDatabase.GetString("UI_Missing"));
        Assert.Equal("UI_Missing", StringDatabase.GetStringOrOrgString("UI_Missing"));
        Assert.Equal("알림", StringDatabase.GetStringOrOrgString("UI_DialogTitleMessage"));

        GameManager.Instance.defalutLanguage = LanguageType.English;
        // This single-row table has a row whose English text is the placeholder itself.
        // GetStringOrOrgString still answers the key, so the fallback keys on the placeholder
        // text, not only on missing rows.
        JsonData rows = JsonMapper.ToObject("{\"languageData\":[{\"StrKey\":\"A\",\"English\":\"[STRING]\"}]}");
        Assert.True(StringDatabase.Initialize(rows));
        Assert.Equal("A", StringDatabase.GetStringOrOrgString("A"));
        // Initialize replaces the earlier table, so a key that was loaded before becomes missing.
        Assert.Equal("[STRING]", StringDatabase.GetString("UI_DialogTitleMessage"));
    }

    [Fact]
    public void LocalStringDatabaseReadsTheGivenLanguage()
    {
        // Unlike StringDatabase, this database takes its language as an argument.
        LocalStringDatabase.Initialize(LanguageType.Korean);
        Assert.Equal("종료", LocalStringDatabase.GetString("SYSTEM_MSG_ApplicationQuitTitle"));
        Assert.Equal("[STRING]", LocalStringDatabase.GetString("Missing"));
        Assert.Equal("Missing", LocalStringDatabase.GetStringOrOrgString("Missing"));

        LocalStringDatabase.Initialize(LanguageType.English);
        Assert.Equal("Do you want to quit the game?", LocalStringDatabase.GetStringOrOrgString("SYSTEM_MSG_ApplicationQuitMsg"));
    }

    [Fact]
    public void PlayerPacketWritesItsFieldNamesAsKeys()
    {
        Packet_PlayerInfo packet = new Packet_PlayerInfo { ball = 1, hair = 2, hairColor = 3, countryCode = "KR" };

        JsonData json = JsonMapper.ToObject(JsonMapper.ToJson(packet));

        // Every field appears as a key in declaration order, including the ones the initializer
        // left at their defaults.
        Assert.Equal(new[] { "ball", "hair", "glasses", "top", "bottom", "socks", "shoes", "body", "hairColor", "countryCode" }, json.Keys);
        Assert.Equal(3, (int)json["hairColor"]);
        Assert.Equal("KR", (string)json["countryCode"]);
    }
}
