/*
 * Drives login, logout, achievements and leaderboards against the game service manager, with a
 * listener object standing for the scene that waits for login to finish. Each test loads the game,
 * keeps a hidden loading object and initializes the login manager; a connection is made by a
 * Connect call followed by one engine step. Login and logout end by calling OnLoginEnd on the
 * listener, whose call count shows whether and when the end came. Achievement and leaderboard
 * updates do nothing before the service is connected.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Receives the login end callback, reached by its method name passed as a string, and records how
/// often it ran and which manager sent it.
/// </summary>
public class LoginListener : MonoBehaviour
{
    public int calls;
    public LoginManager manager;

    void OnLoginEnd(LoginManager manager)
    {
        calls++;
        this.manager = manager;
    }
}

public class SocialTests : TestBase
{
    /// <summary>
    /// Loading indicator that login shows while waiting and hides when it ends.
    /// </summary>
    GameObject loading;
    LoginListener listener;

    public SocialTests()
    {
        LoadGame();
        loading = new GameObject("Loading");
        loading.SetActive(false);
        listener = new GameObject("Listener").AddComponent<LoginListener>();
        LoginManager.Instance.Initialize();
    }

    static UM_GameServiceManager Service { get { return UM_GameServiceManager.Instance; } }

    /// <summary>
    /// The step lets the service finish connecting before the caller goes on.
    /// </summary>
    static void Connect()
    {
        Service.Connect();
        EngineLoop.Step();
    }

    /// <summary>
    /// Wired while inactive so the lobby's components start with the name label and both setting
    /// buttons already set.
    /// </summary>
    static MainLobbyManager BuildLobby()
    {
        GameObject lobby = new GameObject("MainLobby");
        lobby.SetActive(false);
        MainLobbyManager manager = lobby.AddComponent<MainLobbyManager>();
        manager.homePlayerInfoController = Child(lobby, "Home").AddComponent<HomePlayerInfoController>();
        manager.homePlayerInfoController.nameLabel = Child(lobby, "NameLabel").AddComponent<UILabel>();
        manager.settingContainer = Child(lobby, "Setting").AddComponent<SettingContainer>();
        manager.settingContainer.loginButton = Child(lobby, "LoginButton");
        manager.settingContainer.logoutButton = Child(lobby, "LogoutButton");
        lobby.SetActive(true);
        return manager;
    }

    [Fact]
    public void LoginConnectsThenEndsTheWork()
    {
        MainLobbyManager lobby = BuildLobby();

        // A first check while online but not connected shows the loading object and defers the
        // callback.
        LoginManager.Instance.LoginCheck(loading, listener.gameObject, "OnLoginEnd");
        Assert.True(loading.activeSelf);
        Assert.Equal(0, listener.calls);
        // Console output is captured across a second, overlapping check and the next step, then
        // restored before the asserts.
        TextWriter output = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        LoginManager.Instance.LoginCheck(loading, listener.gameObject, "OnLoginEnd");

        EngineLoop.Step();
        Console.SetOut(output);

        // Cloud save must be logged exactly once, so the repeated check does not start a second
        // setup.
        Assert.Single(Regex.Matches(log.ToString(), "Cloud save"));

        // Once the step completes the connection, loading hides, the listener gets the manager,
        // the user id and lobby name take Environment.UserName, and the settings swap login for
        // logout.
        Assert.True(GameCloudSaveManager.Instance.isInitialized);
        Assert.False(loading.activeSelf);
        Assert.Same(LoginManager.Instance, listener.manager);
        Assert.Equal(Environment.UserName, Common.mainUserInfo.userUUID);
        Assert.Equal(Environment.UserName, lobby.homePlayerInfoController.nameLabel.text);
        Assert.False(lobby.settingContainer.loginButton.activeSelf);
        Assert.True(lobby.settingContainer.logoutButton.activeSelf);
    }

    [Fact]
    public void LoginEndsAtOnceOfflineOrConnected()
    {
        // Offline, the callback fires at once and no connection is attempted.
        Application.internetReachability = NetworkReachability.NotReachable;
        LoginManager.Instance.LoginCheck(loading, listener.gameObject, "OnLoginEnd");
        Assert.Equal(1, listener.calls);
        Assert.Equal(UM_ConnectionState.UNDEFINED, Service.ConnectionSate);

        // Already connected, the check also ends at once and hides loading.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Connect();
        LoginManager.Instance.LoginCheck(loading, listener.gameObject, "OnLoginEnd");
        Assert.Equal(2, listener.calls);
        Assert.False(loading.activeSelf);
    }

    [Fact]
    public void LogOutDisconnectsOrJustEnds()
    {
        MainLobbyManager lobby = BuildLobby();
        lobby.settingContainer.gameObject.SetActive(false);
        Connect();

        // Logging out while connected disconnects, ends the work and clears the user id.
        LoginManager.Instance.LogOut(loading, listener.gameObject, "OnLoginEnd");
        Assert.Equal(UM_ConnectionState.DISCONNECTED, Service.ConnectionSate);
        Assert.Equal(1, listener.calls);
        Assert.Equal(string.Empty, Common.mainUserInfo.userUUID);
        // The hidden settings menu is not refreshed.
        Assert.True(lobby.settingContainer.logoutButton.activeSelf);

        // Already disconnected, logout only ends the work.
        LoginManager.Instance.LogOut(loading, listener.gameObject, "OnLoginEnd");
        Assert.Equal(2, listener.calls);

        Connect();
        // Offline, logout ends at once and hides loading.
        Application.internetReachability = NetworkReachability.NotReachable;
        LoginManager.Instance.LogOut(loading, listener.gameObject, "OnLoginEnd");
        Assert.Equal(3, listener.calls);
        Assert.False(loading.activeSelf);
    }

    [Fact]
    public void InitializeRegistersTheGameDataOnceAndNamesTheLeaderboards()
    {
        // Achievements take their ids from the database in its order; the leaderboards are the
        // star and multi-win boards.
        SocialManager.Instance.Initialize();

        Assert.Equal(GameDataBase.GetInstance().achievementDatase.Select(a => a.socialId), UltimateMobileSettings.Instance.Achievements.Select(a => a.id));
        Assert.Equal(new[] { "lb_stage_stars", "lb_multi_wins" }, UltimateMobileSettings.Instance.Leaderboards.Select(l => l.id));
        Assert.Equal("CgkI_lb_wins", UltimateMobileSettings.Instance.Leaderboards[1].AndroidId);
    }

    [Fact]
    public void AchievementsUnlockOnceEachWhenTheirRuleIsMet()
    {
        UserInfo user = Common.mainUserInfo;
        user.stageStars = new[] { 3, 3, 3, -1 };
        user.currentStageIndex = 3;
        user.multiEasyWinCount = user.multiNormalWinCount = user.multiHardWinCount = user.multiCrazyWinCount = user.multiHellWinCount = 5;
        user.achievementFirstScore = user.achievementFirstMiss = true;

        // Every rule is met here, but nothing unlocks before the service connects.
        SocialManager.Instance.UpdateAchievementDatas();
        Assert.Empty(Service.unlockedAchievements);

        Connect();
        // A type argument checks only that achievement.
        SocialManager.Instance.UpdateAchievementDatas(SocialAchievementType.FirstMiss);
        Assert.Equal(new[] { "ach_firstmiss" }, Service.unlockedAchievements);

        // Full updates unlock the rest in this order, and the second pass adds no duplicates.
        SocialManager.Instance.UpdateAchievementDatas();
        SocialManager.Instance.UpdateAchievementDatas();
        Assert.Equal(new[] { "ach_firstmiss", "ach_clear3", "ach_easywin5", "ach_normalwin5", "ach_hardwin5", "ach_crazywin5", "ach_hellwin5", "ach_firstscore" },
            Service.unlockedAchievements);

        // The stars fell short of ten; with the fourth stage at 1 the total is 3 + 3 + 3 + 1 = 10.
        user.stageStars[3] = 1;
        SocialManager.Instance.UpdateAchievementDatas(SocialAchievementType.StageStar);
        Assert.Equal("ach_stars10", Service.unlockedAchievements.Last());
    }

    [Fact]
    public void FirstLoadMarksWhatTheServiceHasUnlocked()
    {
        // This achievement is already unlocked on the service before login.
        Service.UnlockAchievement("ach_firstscore");
        Connect();
        Common.mainUserInfo.achievementFirstScore = true;

        // The first update syncs with the service, sets the sync flag and does not unlock it a
        // second time.
        SocialManager.Instance.UpdateAchievementDatas(SocialAchievementType.FirstScore);

        Assert.True(SocialManager.Instance.isAchievemnetSync);
        Assert.Single(Service.unlockedAchievements);
    }

    [Fact]
    public void LeaderboardsGetStarsInTheStageModeAndWinsInMulti()
    {
        UserInfo user = Common.mainUserInfo;
        user.stageStars = new[] { 3, 2, -1, 0 };
        user.multiEasyWinCount = 1;
        user.multiHellWinCount = 4;

        // Before connecting nothing is submitted.
        SocialManager.Instance.UpdateLeaderBoard(GamePlayMode.Job);
        Assert.Empty(Service.submittedScores);

        Connect();
        // Single_Mini submits nothing even when connected.
        SocialManager.Instance.UpdateLeaderBoard(GamePlayMode.Single_Mini);
        Assert.Empty(Service.submittedScores);
        // Stage mode submits the star sum, where -1 adds nothing: 3 + 2 + 0 = 5; multi mode
        // submits the wins, here 1 + 4 = 5.
        SocialManager.Instance.UpdateLeaderBoard(GamePlayMode.Single_Stage);
        SocialManager.Instance.UpdateLeaderBoard(GamePlayMode.Multi_0);
        Assert.Equal(5, Service.submittedScores["lb_stage_stars"]);
        Assert.Equal(5, Service.submittedScores["lb_multi_wins"]);
    }
}
