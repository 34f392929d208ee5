/*
 * Loads the game's static tables from the JSON text asset at Resources path Data/data into one
 * lazily created shared instance, and offers lookups over them. LoadData parses the asset once and
 * hands the parsed tree to StringDatabase for the language strings. It then copies the init
 * settings into public fields, fills each table from its named section, and finally derives the
 * stage reward table from the loaded stages. Initialize empties the tables so LoadData can run
 * again without duplicate-key errors from Dictionary.Add. The stage, level, shop and package
 * lookups read dictionaries by computed integer keys, so they depend on the data file numbering
 * those rows without gaps.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using UnityEngine;
using Assets.Scripts.Util;
using Assets.Scripts.Manager;

public class GameDataBase
{
    /// <summary>
    /// Shared instance, created on the first GetInstance call and returned by every later call.
    /// </summary>
    private static GameDataBase _instance = null;

    public Dictionary<int, StageData> stageDatase = new Dictionary<int, StageData>();
    public Dictionary<int, StageGroupData> stageGroupDatase = new Dictionary<int, StageGroupData>();
    /// <summary>
    /// Item lists per part type; LoadData fills every type from Start up to Max except Start,
    /// HairColor and Body, so those three never get an entry.
    /// </summary>
    public Dictionary<PlayerPartsType, List<ItemData>> itemdatas = new Dictionary<PlayerPartsType, List<ItemData>>();
    public Dictionary<int, LevelData> levelDatase = new Dictionary<int, LevelData>();
    public Dictionary<int, ShopData> shopDatase = new Dictionary<int, ShopData>();
    public Dictionary<int, PackageData> packageDatase = new Dictionary<int, PackageData>();
    /// <summary>
    /// Holds a single SingleModeData: LoadData overwrites it for each row of SingleMiniData, so the
    /// last row is the one kept.
    /// </summary>
    public SingleModeData singleMiniDatase = new SingleModeData();
    /// <summary>
    /// Keyed by row position in DailyMissionData (0, 1, 2, ...), not by a field of the row.
    /// </summary>
    public Dictionary<int, DailyRewardItemData> dailyRewardItemDatabase = new Dictionary<int, DailyRewardItemData>();
    public Dictionary<int, CrossMainBannerData> crossMainBannerDatas = new Dictionary<int, CrossMainBannerData>();
    public List<AchievementData> achievementDatase = new List<AchievementData>();
    public List<LeaderboardData> leaderboardDatase = new List<LeaderboardData>();
    /// <summary>
    /// Derived in LoadData from stageDatase, keyed by stage index, pairing each stage with the part
    /// type and item value it rewards.
    /// </summary>
    public Dictionary<int, StageRewardInfo> stageRewardDatase = new Dictionary<int, StageRewardInfo>();

    public string marketUrl = string.Empty;
    public string moreGameURL = string.Empty;
    public string crossPromotionURL = string.Empty;
    public int timePerRewardVideo;
    public int rewardVideoPrice;
    public int rewardVideoFailPrice;
    public int interstitialAdGameCount;

    public string admob_Android_Banner_Adx = string.Empty;
    public string admob_Android_Banner = string.Empty;
    public string admob_Android_Interstitial_Adx = string.Empty;
    public string admob_Android_Interstitial = string.Empty;
    public string admob_Android_Reward = string.Empty;
    public string admob_IOS_Banner_Adx = string.Empty;
    public string admob_IOS_Banner = string.Empty;
    public string admob_IOS_Interstitial_Adx = string.Empty;
    public string admob_IOS_Interstitial = string.Empty;
    public string admob_IOS_Reward = string.Empty;
    public string velrovoGameID = string.Empty;
    public string velrovoGameID_URL = string.Empty;
    /// <summary>
    /// Stage thresholds copied from the init section of the data file.
    /// </summary>
    public int showReviewPopupStageClearIndex;
    public int multiEasyUnLockStageIndex;
    public int multiNormalUnLockStageIndex;
    public int multiHardUnLockStageIndex;
    public int shopMenuUnLockStageIndex;

    public static GameDataBase GetInstance()
    {
        if (_instance == null)
            _instance = new GameDataBase();

        return _instance;
    }

    /// <summary>
    /// Empties the tables before a reload; without it the Add calls in LoadData would throw on
    /// indexes already present. itemdatas is not cleared here because LoadData replaces each part
    /// type's list outright, and singleMiniDatase stays null unless SingleMiniData has at least one
    /// row.
    /// </summary>
    public void Initialize()
    {
        stageDatase.Clear();
        stageGroupDatase.Clear();
        levelDatase.Clear();
        shopDatase.Clear();
        packageDatase.Clear();
        this.singleMiniDatase = null;
        dailyRewardItemDatabase.Clear();
        crossMainBannerDatas.Clear();
        achievementDatase.Clear();
        leaderboardDatase.Clear();
        stageRewardDatase.Clear();
    }

    /// <summary>
    /// Passes the already parsed tree to StringDatabase, which reads its languageData section; the
    /// result is only logged and loading continues either way.
    /// </summary>
    public void InitializeStringData(JsonData jsonData)
    {
        if(!StringDatabase.Initialize(jsonData))
        {
            Debug.LogError("Faild init StringDatabase.");
        }
        else
        {
            Debug.Log("Complete load StringDatabase.");
        }
    }

    /// <summary>
    /// Reads the sections in a fixed order; a missing key or a value of the wrong JSON type makes
    /// LitJson throw and stops the load partway, leaving only the tables read before that point
    /// filled.
    /// </summary>
    public void LoadData()
    {
        // Resources.Load returns null when the asset is missing, and reading data.text then throws
        // a NullReferenceException.
        TextAsset data = Resources.Load("Data/data") as TextAsset;

        JsonData json = JsonMapper.ToObject(data.text);
        
        this.InitializeStringData(json);

        marketUrl = (string)json["init"]["googleStoreUrl"];
        // Appends the device language code from Common.GetDeviceLangByAds and a fixed screen
        // parameter to the base promotion URL from the data file.
        crossPromotionURL = (string)json["init"]["crossPromotionURL_AOS"] + Common.GetDeviceLangByAds() + "&screen=col";
        timePerRewardVideo = (int)json["init"]["timePerRewardVideo"];
        rewardVideoPrice = (int)json["init"]["rewardVideoPrice"];
        rewardVideoFailPrice = (int)json["init"]["rewardVideoFailPrice"];
        interstitialAdGameCount = (int)json["init"]["interstitialAdGameCount"];
        moreGameURL = (string)json["init"]["moreGameURL"];

        admob_Android_Banner_Adx = (string)json["init"]["admob_Android_Banner_Adx"];
        admob_Android_Interstitial_Adx = (string)json["init"]["admob_Android_Interstitial_Adx"];
        admob_Android_Banner = (string)json["init"]["admob_Android_Banner"];
        admob_Android_Interstitial = (string)json["init"]["admob_Android_Interstitial"];
        admob_Android_Reward = (string)json["init"]["admob_Android_Reward"];
        admob_IOS_Banner_Adx = (string)json["init"]["admob_IOS_Banner_Adx"];
        admob_IOS_Interstitial_Adx = (string)json["init"]["admob_IOS_Interstitial_Adx"];
        admob_IOS_Banner = (string)json["init"]["admob_IOS_Banner"];
        admob_IOS_Interstitial = (string)json["init"]["admob_IOS_Interstitial"];
        admob_IOS_Reward = (string)json["init"]["admob_IOS_Reward"];
        // Stored as a number in the data file and kept as its decimal string.
        velrovoGameID = ((int)json["init"]["velrovoGameID"]).ToString();
        velrovoGameID_URL = (string)json["init"]["velrovoGameID_URL"];

        showReviewPopupStageClearIndex = (int)json["init"]["showReviewPopupStageClearIndex"];

        multiEasyUnLockStageIndex = (int)json["init"]["MultiEasyUnLockStageIndex"];
        multiNormalUnLockStageIndex = (int)json["init"]["MultiNormalUnLockStageIndex"];
        multiHardUnLockStageIndex = (int)json["init"]["MultiHardUnLockStageIndex"];
        shopMenuUnLockStageIndex = (int)json["init"]["ShopMenuUnLockStageIndex"];

        JsonData stageRows = json["StageData"];
        for (var i = 0; i < stageRows.Count; i++)
        {
            StageData Data = new StageData();
            JsonData row = stageRows[i];

            Data.index = (int)row["index"];
            Data.group = (int)row["group"];
            Data.mapSceneName = (string)row["mapname"];

            string rewardItemType = (string)row["reward_item_type"];
            // A reward type containing a hyphen, for example "-", is mapped to Size; any other
            // text is handed to EnumUtil to be parsed as a PlayerPartsType name.
            if (rewardItemType.Contains("-"))
                Data.rewardType = PlayerPartsType.Size;
            else
                Data.rewardType = EnumUtil<PlayerPartsType>.Parse((string)row["reward_item_type"]);
            Data.rewardValue = (int)row["reward_Item"];
            Data.rewardGold0 = (int)row["reward_gold0"];
            Data.rewardGold1 = (int)row["reward_gold1"];
            Data.rewardGold2 = (int)row["reward_gold2"];
            Data.score0 = (int)row["score0"];
            Data.score1 = (int)row["score1"];
            Data.score2 = (int)row["score2"];
            Data.rewardExp = (int)row["reward_exp"];
            Data.limitBall = (int)row["limit_ball"];
            Data.limitTime = (int)row["limit_time"];

            // Keyed by the row's index field; a repeated index makes Dictionary.Add throw.
            stageDatase.Add(Data.index, Data);
        }

        JsonData stageGroupRows = json["StageGroupData"];
        for (var j = 0; j < stageGroupRows.Count; j++)
        {
            StageGroupData Data = new StageGroupData();
            JsonData row = stageGroupRows[j];

            Data.index = (int)row["index"];
            Data.groupName = (string)row["name"];
            Data.clearStarCount = (int)row["clear_count"];
            Data.flagName = (string)row["flag"];

            stageGroupDatase.Add(Data.index, Data);
        }

        JsonData singleMiniRows = json["SingleMiniData"];

        for (int i = 0; i < singleMiniRows.Count; i++)
        {
            SingleModeData Data = new SingleModeData();
            JsonData row = singleMiniRows[i];

            Data.index = (int)row["index"];
            Data.stagePrefName = (string)row["prefab"];
            Data.distStart = (int)row["dist_start"];
            Data.distEnd = (int)row["dist_end"];
            Data.mapSceneName = (string)row["mapname"];
            Data.limitBullet = (int)row["limit_bullet"];
            Data.limitTime = (int)row["limit_time"];
            // The data file stores wind in tenths: a wind_min of 15 becomes 1.5.
            Data.windMin = (int)row["wind_min"] / 10f;
            Data.windMax = (int)row["wind_max"] / 10f;
            Data.limitStage = (int)row["limit_stage"];

            singleMiniDatase = Data;
        }

        // Each part type's table lives in a section named after the enum value. Start, HairColor
        // and Body are skipped, so GetItemDatasByPartstype throws KeyNotFoundException for them.
        for (PlayerPartsType partsType = PlayerPartsType.Start; partsType < PlayerPartsType.Max; partsType++)
        {
            if (partsType == PlayerPartsType.Start || 
				partsType == PlayerPartsType.HairColor ||
				partsType == PlayerPartsType.Body)
                continue;

            JsonData itemRows = json[partsType.ToString()];
            // A fresh list replaces any earlier one, so reloading does not append to old items.
            itemdatas[partsType] = new List<ItemData>();

            for (int i = 0; i < itemRows.Count; i++)
            {
                ItemData Data = new ItemData();
                JsonData row = itemRows[i];

                Data.index = (int)row["index"];
                Data.name = (string)row["name"];
                Data.gold = (int)row["gold"];
                Data.dia = (int)row["dia"];
                Data.limitLevel = (int)row["limitlevel"];
                Data.power = (int)row["power"];
                Data.curved = (int)row["curved"];
                Data.accuracy = (int)row["accuracy"];
                // Any nonzero isPackage counts as true.
                Data.isPackage = (int)row["isPackage"] == 0 ? false : true;

                itemdatas[partsType].Add(Data);
            }
        }

        JsonData levelRows = json["LevelData"];
        for (int i = 0; i < levelRows.Count; i++)
        {
            LevelData Data = new LevelData();
            JsonData row = levelRows[i];

            // Levels are keyed by the row's index; IsMaxLevel and DisplayNextExp read the key
            // equal to the table's count, so they expect keys 1 through Count.
            Data.level = (int)row["index"];
            Data.exp = (int)row["exp"];
            levelDatase.Add((int)Data.level, Data);
        }

        JsonData shopRows = json["ShopData"];
        for (int i = 0; i < shopRows.Count; i++)
        {
            ShopData Data = new ShopData();
            JsonData row = shopRows[i];

            Data.index = (int)row["index"];
            Data.type = EnumUtil<ShopData.ChargeType>.Parse((string)row["type"]);
            Data.value = (int)row["value"];
            Data.bonus = (int)row["bonus"];
            Data.price = (int)row["price"];
            Data.localPrice = (string)row["localPrice"];
            // Only a show value of exactly 1 makes the entry visible; 0, 2 or any other number
            // hides it.
            Data.isShow = (int)row["show"] == 1 ? true : false;
            Data.itemId = (string)row["item_id"];

            shopDatase.Add((int)Data.index, Data);
        }

        Debug.Log(json.ToString());

        JsonData packageRows = json["PackageData"];
        for (int i = 0; i < packageRows.Count; i++)
        {
            PackageData Data = new PackageData();
            JsonData row = packageRows[i];

            Data.index = (int)row["index"];
            Data.goldvalue = (int)row["goldvalue"];
            Data.cashvalue = (int)row["cashvalue"];
            Data.glassesvalue = (int)row["glassesvalue"];
            Data.topvalue = (int)row["topvalue"];
            Data.bottomvalue = (int)row["bottomvalue"];
            Data.socksvalue = (int)row["socksvalue"];
            Data.shoesvalue = (int)row["shoesvalue"];
            Data.ballvalue = (int)row["ballvalue"];
            Data.price = (int)row["price"];
            Data.localPrice = (string)row["localPrice"];
            Data.isShow = (int)row["show"] == 1 ? true : false;
            Data.itemId = (string)row["item_id"];
            Data.purchasePossibleCount = (int)row["purchasePossibleCount"];
            // Any nonzero isNonConsume counts as true.
            Data.isNonConsume = (int)row["isNonConsume"] == 0 ? false : true;

            packageDatase.Add((int)Data.index, Data);
        }

        JsonData dailyMissionRows = json["DailyMissionData"];
        for(int i = 0; i < dailyMissionRows.Count; ++i)
        {
            DailyRewardItemData Data = new DailyRewardItemData();
            JsonData row = dailyMissionRows[i];

            Data.itemType = EnumUtil<RewardType>.Parse((string)row["itemType"]);
            Data.value = (int)row["value"];

            // Keyed by loop position i, so the first row gets key 0.
            dailyRewardItemDatabase.Add(i, Data);
        }

        Debug.Log("Load start. (AchievementData)");
        JsonData achievementRows = json["AchievementData"];
        for (int i = 0; i < achievementRows.Count; ++i)
        {
            AchievementData Data = new AchievementData();
            JsonData row = achievementRows[i];

            Data.index = (int)row["index"];
            Data.name = (string)row["name"];
            Data.type = EnumUtil<SocialAchievementType>.Parse((string)row["type"]);
            Data.socialId = (string)row["socialId"];
            Data.iosCode = (string)row["iosCode"];
            Data.aosCode = (string)row["aosCode"];
            Data.completeValue = (int)row["completeValue"];

            achievementDatase.Add(Data);
        }
        Debug.Log("Load complete. (AchievementData)");

        Debug.Log("Load start. (LeaderboardData)");
        JsonData leaderboardRows = json["LeaderboardData"];
        for (int i = 0; i < leaderboardRows.Count; ++i)
        {
            LeaderboardData Data = new LeaderboardData();
            JsonData row = leaderboardRows[i];

            Data.index = (int)row["index"];
            Data.name = (string)row["name"];
            Data.iosCode = (string)row["iosCode"];
            Data.aosCode = (string)row["aosCode"];

            leaderboardDatase.Add(Data);
        }
        Debug.Log("Load complete. (LeaderboardData)");

        // Called only after the achievement and leaderboard lists are filled.
        SocialManager.Instance.Initialize();

        // Looks stages up by keys 0 to Count-1, so stage indexes must start at 0 and have no gaps;
        // a missing key throws KeyNotFoundException. With stages 0, 1 and 2, each gets a
        // StageRewardInfo keyed by its own index.
        for(int i = 0; i < this.stageDatase.Count; ++i)
        {
            StageRewardInfo Data = new StageRewardInfo();

            Data.stageIndex = this.stageDatase[i].index;
            Data.partsType = stageDatase[i].rewardType;
            Data.value = stageDatase[i].rewardValue;

            this.stageRewardDatase.Add(Data.stageIndex, Data);
        }

        Debug.Log("Load complete. (game data)");
    }

    /// <summary>
    /// Compares against the entry keyed by the level count, which is the last level when keys run 1
    /// through Count: with 30 levels, any level of 30 or more returns true.
    /// </summary>
    public bool IsMaxLevel(int level)
    {
        bool rt = false;
        if (levelDatase[this.levelDatase.Count].level <= level)
            rt = true;

        return rt;
    }

    /// <summary>
    /// Progress inside the current level, treating a level's stored exp as the total needed to
    /// reach it: with level 3 stored at 200 and a total of 250, the result is 50.
    /// </summary>
    public float DisplayExp(int level, int exp)
    {
        return exp - levelDatase[level].exp;
    }

    /// <summary>
    /// Exp span of the current level, the next level's stored exp minus this one's. With levels
    /// 1:0, 2:100 and 3:250, level 2 gives 150; at or past the last level (level &gt;= Count) the
    /// final step's span is reused, so level 3 also gives 150.
    /// </summary>
    public float DisplayNextExp(int level)
    {
        if (this.levelDatase.Count <= level)
            return levelDatase[this.levelDatase.Count].exp - levelDatase[this.levelDatase.Count - 1].exp;

        return levelDatase[level + 1].exp - levelDatase[level].exp;
    }

    /// <summary>
    /// Linear search that reads shopDatase by keys 0 to Count-1, so it only reaches entries whose
    /// index lies in that range and throws KeyNotFoundException if one of those keys is absent.
    /// Returns null when no item id matches.
    /// </summary>
    public ShopData GetShopDataByItemID(string itemId)
    {
        for(int i = 0; i < this.shopDatase.Count; ++i)
        {
            if (this.shopDatase[i].itemId == itemId)
                return this.shopDatase[i];
        }

        return null;
    }

    /// <summary>
    /// Same key rule as GetShopDataByItemID, applied to packages.
    /// </summary>
    public PackageData GetPackageDataByItemID(string itemId)
    {
        for(int i = 0; i < this.packageDatase.Count; ++i)
        {
            if (this.packageDatase[i].itemId == itemId)
                return this.packageDatase[i];
        }

        return null;
    }

    /// <summary>
    /// Returns a new array built from the stored list, so adding to or reordering the array leaves
    /// the list unchanged.
    /// </summary>
    public ItemData[] GetItemDatasByPartstype(PlayerPartsType partsType)
    {
        return this.itemdatas[partsType].ToArray();
    }

    /// <summary>
    /// Returns the stage whose reward matches both part type and item value, or -1 if none does; if
    /// several stages give the same item, which one comes back follows the dictionary's enumeration
    /// order.
    /// </summary>
    public int GetStageIndexToRewardItem(PlayerPartsType partsType, int partsIndex)
    {
        foreach(var item in this.stageRewardDatase)
        {
            if (item.Value.partsType == partsType &&
                item.Value.value == partsIndex)
                return item.Key;
        }

        return -1;
    }
}
