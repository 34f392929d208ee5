// Stand-ins for the managers that wrap device SDKs: ads (AdMobMediationManager), billing
// (VelrovoIABManager), analytics (FacebookManager), device details (PlatformToolsManager) and
// cloud save (GameCloudSaveManager). No SDK runs here: each keeps what the game hands it and logs.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdMobMediationManager
{
    static AdMobMediationManager _instance;
    public static AdMobMediationManager Instance { get { return _instance ?? (_instance = new AdMobMediationManager()); } }

    public void Initialize()
    {
        Debug.Log("Ads: initialised (stand-in, no ads are shown)");
    }

    /// <summary>There is no ad to show: the video counts as watched to its end, on the next frame.</summary>
    public void ShowRewardVideo(Action<bool> onFinished)
    {
        Debug.Log("Ads: reward video");
        EngineLoop.Post(() => onFinished(true));
    }
}

/// <summary>Billing: nothing is ever paid here.</summary>
public class VelrovoIABManager
{
    static VelrovoIABManager _instance;
    public static VelrovoIABManager Instance { get { return _instance ?? (_instance = new VelrovoIABManager()); } }

    public void Initialize()
    {
        Debug.Log("Billing: initialised (stand-in, no purchase is ever paid)");
    }
}

public class FacebookManager
{
    static FacebookManager _instance;
    public static FacebookManager Instance { get { return _instance ?? (_instance = new FacebookManager()); } }

    public bool autoLogAppEventsEnabled;
    public readonly List<string> loggedEvents = new List<string>();

    public void Initialize()
    {
        Debug.Log("Analytics: initialised");
    }

    public void fbSetAutologAppEventsEnabled(bool enabled)
    {
        autoLogAppEventsEnabled = enabled;
    }

    public void LogAppEventBuyItem(string eventName, string itemType, string itemId, int price)
    {
        string entry = string.Join(" ", eventName, itemType, itemId, price);
        loggedEvents.Add(entry);
        Debug.Log("Analytics: " + entry);
    }
}

public class PlatformToolsManager
{
    static PlatformToolsManager _instance;
    public static PlatformToolsManager Instance { get { return _instance ?? (_instance = new PlatformToolsManager()); } }

    public bool isiPhoneXDevice;
    public string clientVersion = "1.0.0";
    public int clientVersionCode = 1;

    public void Initialize()
    {
        Debug.Log("Device tools: initialised");
    }
}

public class GameCloudSaveManager
{
    static GameCloudSaveManager _instance;
    public static GameCloudSaveManager Instance { get { return _instance ?? (_instance = new GameCloudSaveManager()); } }

    public bool isInitialized;

    public void Initialize()
    {
        isInitialized = true;
        Debug.Log("Cloud save: initialised");
    }
}
