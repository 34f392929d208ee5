// Stand-in for Stan's Assets (Ultimate Mobile and iOS Native): the game-service sign-in and the
// store and service settings. The sign-in service is not rebuilt: Connect signs the device's user
// in on the next frame, and the service keeps what was unlocked and submitted in memory.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SA.Common.Pattern { }
namespace UnionAssets.FLE { }

public enum UM_ConnectionState { UNDEFINED, CONNECTING, CONNECTED, DISCONNECTED }

public class UM_Result
{
    public bool IsSucceeded;

    public UM_Result(bool isSucceeded) { IsSucceeded = isSucceeded; }
}

public class UM_PlayerTemplate
{
    public string Name = string.Empty;
}

public class UM_GameServiceManager
{
    static UM_GameServiceManager _instance;
    public static UM_GameServiceManager Instance { get { return _instance ?? (_instance = new UM_GameServiceManager()); } }

    public static event Action OnPlayerConnected;
    public static event Action OnPlayerDisconnected;
    public static event Action<UM_Result> ActionAchievementsInfoLoaded;

    public UM_ConnectionState ConnectionSate = UM_ConnectionState.UNDEFINED;
    public UM_PlayerTemplate player = new UM_PlayerTemplate();
    /// <summary>What the service was sent for this player: each unlock call, and the last score
    /// on each leaderboard.</summary>
    public readonly List<string> unlockedAchievements = new List<string>();
    public readonly Dictionary<string, long> submittedScores = new Dictionary<string, long>();

    public void Connect()
    {
        if (ConnectionSate == UM_ConnectionState.CONNECTED || ConnectionSate == UM_ConnectionState.CONNECTING)
            return;
        ConnectionSate = UM_ConnectionState.CONNECTING;
        // Sign-in and the achievements load never fail here: both always report success.
        EngineLoop.Post(() =>
        {
            ConnectionSate = UM_ConnectionState.CONNECTED;
            player = new UM_PlayerTemplate { Name = Environment.UserName };
            OnPlayerConnected?.Invoke();
            ActionAchievementsInfoLoaded?.Invoke(new UM_Result(true));
        });
    }

    public void Disconnect()
    {
        ConnectionSate = UM_ConnectionState.DISCONNECTED;
        player = new UM_PlayerTemplate();
        OnPlayerDisconnected?.Invoke();
    }

    public void UnlockAchievement(string achievementId)
    {
        unlockedAchievements.Add(achievementId);
    }

    /// <summary>
    /// Only 0 or 1 here: 1 once any UnlockAchievement call named this id, whatever steps the
    /// service would count.
    /// </summary>
    public int GetAchievementProgressInSteps(string achievementId)
    {
        return unlockedAchievements.Contains(achievementId) ? 1 : 0;
    }

    public void SubmitScore(string leaderboardId, long score)
    {
        submittedScores[leaderboardId] = score;
    }

    /// <summary>
    /// Not part of the library: EngineLoop.Reset calls it so a fresh start gets a new instance and
    /// no leftover event handlers.
    /// </summary>
    internal static void Reset()
    {
        _instance = null;
        OnPlayerConnected = null;
        OnPlayerDisconnected = null;
        ActionAchievementsInfoLoaded = null;
    }
}

public enum UM_InAppType { Consumable, NonConsumable }
public enum ISN_InAppType { Consumable, NonConsumable }
public enum ISN_InAppPriceTier { Tier1 }

public class UM_InAppProduct
{
    public bool IsOpen;
    public string id;
    public UM_InAppType Type;
    public ISN_InAppPriceTier PriceTier;
    public Texture2D Texture;
    public string DisplayName;
    public string Description;
    public string IOSId;
    public string AndroidId;
    public string WP8Id;
    public string AmazonId;
}

public class UM_Achievement
{
    public string id;
    public string IOSId;
    public string AndroidId;
}

public class UM_Leaderboard
{
    public string id;
    public string IOSId;
    public string AndroidId;
}

public class UltimateMobileSettings
{
    static UltimateMobileSettings _instance;
    public static UltimateMobileSettings Instance { get { return _instance ?? (_instance = new UltimateMobileSettings()); } }

    public List<UM_InAppProduct> InAppProducts = new List<UM_InAppProduct>();
    public List<UM_Achievement> Achievements = new List<UM_Achievement>();
    public List<UM_Leaderboard> Leaderboards = new List<UM_Leaderboard>();

    public void AddProduct(UM_InAppProduct product) { InAppProducts.Add(product); }
    public void AddAchievement(UM_Achievement achievement) { Achievements.Add(achievement); }
    public void AddLeaderboard(UM_Leaderboard leaderboard) { Leaderboards.Add(leaderboard); }
}

public class IOSProductTemplate
{
    public bool IsOpen;
    public string Id;
    public ISN_InAppPriceTier PriceTier;
    public string DisplayName;
    public ISN_InAppType ProductType;
}

public class IOSNativeSettings
{
    static IOSNativeSettings _instance;
    public static IOSNativeSettings Instance { get { return _instance ?? (_instance = new IOSNativeSettings()); } }

    public List<IOSProductTemplate> InAppProducts = new List<IOSProductTemplate>();
}
