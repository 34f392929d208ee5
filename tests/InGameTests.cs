/*
 * Tests the in-game UI controllers: the career HUD, the stage buttons, the single-player result
 * screen, the loading panel and the help ball. Each screen is built by hand from GameObjects whose
 * children carry the names and components that the controllers use. The Child and Many helpers
 * from TestBase create these children, and RewardIcon, Text and Sprite build and read the shared
 * paths. The constructor loads game data and sets Single_Stage before every test, so a test only
 * switches mode when it needs another one. Tests then drive the controllers through their public
 * methods and Common.mainUserInfo, and advance simulated time with EngineLoop where a change is
 * animated or delayed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The in-game screens, built as the game scene holds them.</summary>
public class InGameTests : TestBase
{
    /// <summary>
    /// xUnit creates a new instance for each test, so every test starts with freshly loaded data in
    /// Single_Stage mode.
    /// </summary>
    public InGameTests()
    {
        LoadGame();
        Common.gamePlayMode = GamePlayMode.Single_Stage;
    }

    /// <summary>
    /// This returns the loaded table's own instance, so Assert.Same can compare it with what a
    /// button hands on.
    /// </summary>
    static StageData Stage(int index) { return GameDataBase.GetInstance().stageDatase[index]; }

    /// <summary>
    /// Builds the RewardIcon/ItemIcon/Value hierarchy shared by the HUD and the stage button. The
    /// tests read it back as "ItemIcon" and "ItemIcon/Value".
    /// </summary>
    static GameObject RewardIcon(GameObject parent)
    {
        GameObject reward = Child(parent, "RewardIcon");
        GameObject icon = Child(reward, "ItemIcon");
        icon.AddComponent<UISprite>();
        Child(icon, "Value").AddComponent<UILabel>();
        return reward;
    }

    /// <summary>
    /// Transform.Find takes slash-separated paths, such as "Stars/Star1", relative to the parent.
    /// </summary>
    static string Text(GameObject parent, string path) { return parent.transform.Find(path).GetComponent<UILabel>().text; }
    static string Sprite(GameObject parent, string path) { return parent.transform.Find(path).GetComponent<UISprite>().spriteName; }

    static CareerTopInfoController BuildHud()
    {
        GameObject root = new GameObject("CareerTopInfo");
        // The root stays inactive while the fields are wired. Unity delays the controller's Awake
        // and OnEnable until SetActive(true) below, when every reference is already set.
        root.SetActive(false);
        CareerTopInfoController hud = root.AddComponent<CareerTopInfoController>();
        hud.singleStageInfoGroup = Child(root, "SingleStageInfo");
        hud.minigameInfoGroup = Child(root, "MinigameInfo");
        hud.multiGameInfoGroup = Child(root, "MultiGameInfo");
        hud.ballSpeedInfoGroup = Child(root, "BallSpeedInfo");
        Child(hud.ballSpeedInfoGroup, "BG").AddComponent<UISprite>();
        Child(hud.ballSpeedInfoGroup, "BallSpeedLabel").AddComponent<UILabel>();
        hud.stageLabel = Child(root, "StageLabel").AddComponent<UILabel>();
        hud.remainBallLabel = Child(root, "RemainBallLabel").AddComponent<UILabel>();
        hud.miniScoreLabel = Child(root, "MiniScoreLabel").AddComponent<UILabel>();
        // The HUD gets three goal markers, each with a Score label and two star sprites. The tests
        // find these sprites as Stars/Star0 and Stars/Star1.
        hud.scoreGageObjs = Enumerable.Range(0, 3).Select(i => Child(root, "ScoreGage" + i)).ToArray();
        foreach (GameObject goal in hud.scoreGageObjs)
        {
            Child(goal, "Score").AddComponent<UILabel>();
            Many<UISprite>(Child(goal, "Stars"), "Star", 2);
        }
        hud.scoreGage = Child(root, "Gage").AddComponent<UISprite>();
        hud.rewardIcon = RewardIcon(root);
        hud.playerIcons = Many<UITexture>(root, "PlayerIcon", 2);
        hud.playerFlagIcons = Many<UITexture>(root, "PlayerFlag", 2);
        hud.playerNameLabels = Many<UILabel>(root, "PlayerName", 2);
        hud.playerScoreLabels = Many<UILabel>(root, "PlayerScore", 2);
        root.SetActive(true);
        return hud;
    }

    [Fact]
    public void HudShowsTheStageGroupAndLabelsTheStage()
    {
        CareerTopInfoController hud = BuildHud();
        // Only the single-stage group is shown on activation in Single_Stage mode, before
        // Initialize is called.
        Assert.True(hud.singleStageInfoGroup.activeSelf);
        Assert.False(hud.minigameInfoGroup.activeSelf);
        Assert.False(hud.multiGameInfoGroup.activeSelf);
        Assert.False(hud.ballSpeedInfoGroup.activeSelf);

        hud.Initialize(Stage(2));

        // The stage at index 2 is labelled "3", one more than its index.
        Assert.Equal("3", hud.stageLabel.text);
        Assert.Equal("8", hud.remainBallLabel.text);
        Assert.Equal("1,500", Text(hud.scoreGageObjs[0], "Score"));
        Assert.Equal(512.5f, hud.scoreGageObjs[0].transform.localPosition.x);
        Assert.Equal(1025f, hud.scoreGageObjs[1].transform.localPosition.x);
        Assert.Equal("star_gray", Sprite(hud.scoreGageObjs[2], "Stars/Star1"));
        Assert.True(hud.rewardIcon.activeSelf);
        // Stage 2 rewards Hair item 1, shown as the sprite Hair_1 with an empty count label.
        Assert.Equal("Hair_1", Sprite(hud.rewardIcon, "ItemIcon"));
        Assert.Equal(string.Empty, Text(hud.rewardIcon, "ItemIcon/Value"));
    }

    [Fact]
    public void HudLabelsFinalStagesRewardsAndTheOtherModes()
    {
        CareerTopInfoController hud = BuildHud();
        // Index 19 is labelled FINAL. A Size reward shows no icon at all.
        hud.Initialize(new StageData { index = 19, score0 = 1, score1 = 2, score2 = 4, rewardType = PlayerPartsType.Size });
        Assert.Equal("FINAL", hud.stageLabel.text);
        Assert.False(hud.rewardIcon.activeSelf);

        hud.Initialize(Stage(3));
        // A Dia reward uses the cash sprite and a Gold reward uses coin, each with its amount in
        // the Value label.
        Assert.Equal("cash", Sprite(hud.rewardIcon, "ItemIcon"));
        Assert.Equal("5", Text(hud.rewardIcon, "ItemIcon/Value"));
        hud.Initialize(Stage(0));
        Assert.Equal("coin", Sprite(hud.rewardIcon, "ItemIcon"));
        Assert.Equal("200", Text(hud.rewardIcon, "ItemIcon/Value"));
        // Once the player's current stage is past stage 0, that stage's reward icon is hidden.
        Common.mainUserInfo.currentStageIndex = 1;
        hud.Initialize(Stage(0));
        Assert.False(hud.rewardIcon.activeSelf);

        // The mode is read at Initialize, so the mode must be changed before it is called. The
        // scores are formatted with thousands separators.
        Common.gamePlayMode = GamePlayMode.Single_Mini;
        hud.Initialize(Stage(0));
        Assert.True(hud.minigameInfoGroup.activeSelf);
        hud.SetScore(1234);
        Assert.Equal("1,234", hud.miniScoreLabel.text);

        Common.gamePlayMode = GamePlayMode.Multi_0;
        Common.mainUserInfo.userUUID = "Me";
        // In multiplayer the rival's name comes from Common.rivalUserInfo. The labels are indexed
        // by PlayerDef.
        Common.rivalUserInfo = new UserInfo { userUUID = "Rival", countryCode = "DE" };
        hud.Initialize(Stage(0));
        Assert.True(hud.multiGameInfoGroup.activeSelf);
        Assert.False(hud.singleStageInfoGroup.activeSelf);
        Assert.Equal("Rival", hud.playerNameLabels[(int)PlayerDef.Rival].text);
        Assert.Equal("0", hud.playerScoreLabels[(int)PlayerDef.Main].text);
    }

    [Fact]
    public void ScoreLightsReachedGoalsEasesTheGaugeAndReportsTheFirstScoreOnce()
    {
        // The game service is connected, and given a frame, before the HUD reports an achievement.
        UM_GameServiceManager.Instance.Connect();
        EngineLoop.Step();
        CareerTopInfoController hud = BuildHud();
        hud.Initialize(Stage(2));

        hud.OnDebug();
        Assert.True(Common.mainUserInfo.achievementFirstScore);
        hud.SetScore(3000);
        Assert.Equal("star", Sprite(hud.scoreGageObjs[1], "Stars/Star1"));
        Assert.Equal("star_gray", Sprite(hud.scoreGageObjs[2], "Stars/Star0"));
        // The gauge eases toward its target instead of jumping: after one frame its width is still
        // between 100 and 1000, and after a second it has nearly reached 1025.
        EngineLoop.Step();
        Assert.InRange(hud.scoreGage.width, 100, 1000);
        EngineLoop.Run(1f);
        Assert.InRange(hud.scoreGage.width, 1000, 1025);

        hud.SetScore(9000);
        EngineLoop.Run(1f);
        Assert.InRange(hud.scoreGage.width, 2000, 2050);
        Assert.Equal("star", Sprite(hud.scoreGageObjs[2], "Stars/Star0"));
        // Only one unlock is recorded even after OnDebug and two scores, so the first-score
        // achievement is reported once.
        Assert.Equal(new[] { "ach_firstscore" }, UM_GameServiceManager.Instance.unlockedAchievements);
    }

    [Fact]
    public void BallSpeedMultiScoreAndRemainingBallsAreShown()
    {
        CareerTopInfoController hud = BuildHud();

        hud.ShowBallSpeed(85);
        Assert.True(hud.ballSpeedInfoGroup.activeSelf);
        Assert.Equal("85", Text(hud.ballSpeedInfoGroup, "BallSpeedLabel"));
        Assert.Equal(Color.Lerp(NGUIMath.HexToColor(0x00c0ffb4), NGUIMath.HexToColor(0xff005ab4), 0.5f), hud.ballSpeedInfoGroup.transform.Find("BG").GetComponent<UISprite>().color);

        // The false argument sends the score to the rival's label.
        hud.SetScoreMulti(1200, false);
        Assert.Equal("1,200", hud.playerScoreLabels[(int)PlayerDef.Rival].text);
        hud.SetRemainBallCount(3);
        Assert.Equal("3", hud.remainBallLabel.text);
    }

    static StageButtonController BuildStageButton()
    {
        GameObject root = new GameObject("StageButton");
        StageButtonController button = root.AddComponent<StageButtonController>();
        button.stageLabel = Child(root, "StageLabel").AddComponent<UILabel>();
        button.stars = Enumerable.Range(0, 3).Select(i => Child(root, "Star" + i)).ToArray();
        // The stars start inactive so that the tests can see which of them Initialize and Reset
        // turn on.
        foreach (GameObject star in button.stars)
            star.SetActive(false);
        button.stageBG = Child(root, "StageBG").AddComponent<UISprite>();
        button.currentBG = Child(root, "CurrentBG");
        button.rewardIcon = RewardIcon(root);
        return button;
    }

    [Fact]
    public void StageButtonLabelsTheStageAndHandsItOn()
    {
        StageButtonController button = BuildStageButton();
        StageData clicked = null;
        button.clickedCallFunction = stage => clicked = stage;

        // With the second argument false and no current-stage flag, the button uses the gray
        // background and gray label.
        button.Initialize(Stage(2), false);

        Assert.Equal("3", button.stageLabel.text);
        Assert.Equal("StageIconBG_Gray", button.stageBG.spriteName);
        Assert.Equal(NGUIMath.HexToColor(0x6F6F6FFF), button.stageLabel.color);
        Assert.False(button.currentBG.activeSelf);
        Assert.Equal("Hair_1", Sprite(button.rewardIcon, "ItemIcon"));
        button.OnClickedButton();
        Assert.Same(Stage(2), clicked);
    }

    [Fact]
    public void StageButtonMarksTheCurrentStageAndResetsItsStars()
    {
        StageButtonController button = BuildStageButton();
        // The fourth argument marks the current stage: plain background, cyan label and currentBG
        // shown.
        button.Initialize(Stage(0), false, 0, true);
        Assert.Equal("StageIconBG", button.stageBG.spriteName);
        Assert.Equal(NGUIMath.HexToColor(0x00FFFFFF), button.stageLabel.color);
        Assert.True(button.currentBG.activeSelf);

        // With true and a count of 2, the first two stars light, the label turns white and the
        // reward icon hides.
        button.Initialize(Stage(0), true, 2);
        Assert.True(button.stars[1].activeSelf);
        Assert.False(button.stars[2].activeSelf);
        Assert.Equal(Color.white, button.stageLabel.color);
        Assert.False(button.rewardIcon.activeSelf);

        Common.mainUserInfo.currentStageIndex = 1;
        Common.mainUserInfo.stageStars[0] = 1;
        // Reset reads Common.mainUserInfo again. One stored star lights only stars[0], and a
        // current stage of 1 moves the current marker off stage 0.
        button.Reset();
        Assert.True(button.stars[0].activeSelf);
        Assert.False(button.stars[1].activeSelf);
        Assert.False(button.currentBG.activeSelf);
        Assert.Equal(Color.white, button.stageLabel.color);
    }

    static SingleResultController BuildResult()
    {
        GameObject root = new GameObject("InGame");
        // The InGameManager on the root is what makes InGameManager.Instance and its loadingUI
        // reachable in NewMenuButtonsLeaveForTheLobbyMenu.
        InGameManager game = root.AddComponent<InGameManager>();
        game.loadingUI = Child(root, "LoadingUI");
        game.loadingUI.SetActive(false);
        SingleResultController result = Child(root, "Result").AddComponent<SingleResultController>();
        result.winResultObject = Child(root, "WinResult");
        result.loseResultObject = Child(root, "LoseResult");
        result.minigameResult = Child(root, "MinigameResult");
        result.successStars = Enumerable.Range(0, 3).Select(i => Child(root, "SuccessStar" + i)).ToArray();
        result.rewardViewADs = Enumerable.Range(0, 2).Select(i => Child(root, "RewardViewAD" + i)).ToArray();
        result.playerController = Child(root, "Player").AddComponent<PlayerController>();
        // The nine labels are assigned to result fields by position in the order below.
        UILabel[] labels = Many<UILabel>(root, "Label", 9);
        result.continueCostLabel = labels[0];
        result.rewardCoinLabel = labels[1];
        result.miniRewardCoinLabel = labels[2];
        result.miniScoreLabel = labels[3];
        result.specialContAddBall = labels[4];
        result.specialContAddTime = labels[5];
        result.ad_specialContAddBall = labels[6];
        result.ad_specialContAddTime = labels[7];
        result.specialContGrid = Child(root, "SpecialContGrid").AddComponent<UIGrid>();
        result.ad_specialContGrid = Child(root, "AdSpecialContGrid").AddComponent<UIGrid>();
        return result;
    }

    [Fact]
    public void MinigameResultGrantsScoreGoldWithThePowerBonus()
    {
        Common.gamePlayMode = GamePlayMode.Single_Mini;
        SingleResultController result = BuildResult();
        // A minigame score of 100 is expected to grant 260 coins, starting from the coin count of
        // 0 that the asserts imply.
        result.playerController.currentScore = 100;

        result.OpenResult(true);

        Assert.True(result.minigameResult.activeSelf);
        Assert.Equal("100", result.miniScoreLabel.text);
        Assert.Equal("260", result.miniRewardCoinLabel.text);
        Assert.Equal(260, Common.mainUserInfo.GetUserCoin());
        Assert.True(result.rewardViewADs[1].activeSelf);

        // A score of 0 hides the ad reward and grants nothing, so the coins stay at 260.
        result.playerController.currentScore = 0;
        result.OpenResult(true);
        Assert.False(result.rewardViewADs[1].activeSelf);
        Assert.Equal(260, Common.mainUserInfo.GetUserCoin());
    }

    [Fact]
    public void StageSuccessGivesStarsAndGoldAndAsksForAReviewOnce()
    {
        SingleResultController result = BuildResult();
        Common.currentStageData = Stage(2);
        // A score of 3500 on stage 2 earns two stars: successStars[1] is lit but not [2]. It pays
        // 100 coins.
        result.playerController.currentScore = 3500;

        result.OpenResult(true);

        Assert.True(result.successStars[1].activeSelf);
        Assert.False(result.successStars[2].activeSelf);
        Assert.Equal("100", result.rewardCoinLabel.text);
        Assert.Equal(100, Common.mainUserInfo.GetUserCoin());
        Assert.True(result.winResultObject.activeSelf);
        // The review prompt appears within 2 s, and its show count in Prefs rises to 1.
        EngineLoop.Run(2f);
        DialogController review = Object.FindObjectOfType<DialogController>();
        Assert.Equal("Enjoying the game?", review.title);
        Assert.Equal(1, Prefs.GetInt(PrefsKeys.ReviewPopupShowCount));

        review.OnClickedConfirm();
        Assert.Equal(GameDataBase.GetInstance().marketUrl, Application.openedURL);
        // A second success shows no review prompt, so the prompt is shown only once.
        result.OpenResult(true);
        EngineLoop.Run(2f);
        Assert.Null(Object.FindObjectOfType<DialogController>());
    }

    [Fact]
    public void StageFailOffersContinuesWithTimeOnlyOnTimedStages()
    {
        SingleResultController result = BuildResult();
        Common.currentStageData = Stage(2);

        // Stage 2 has a time limit, so both the paid and the ad continues offer extra time. The
        // grids are asked to reposition.
        result.OpenResult(false);
        Assert.Equal("10", result.continueCostLabel.text);
        Assert.Equal("+3", result.specialContAddBall.text);
        Assert.Equal("+5", result.ad_specialContAddTime.text);
        Assert.True(result.specialContAddTime.gameObject.activeSelf);
        Assert.True(result.specialContGrid.repositionNow);
        Assert.True(result.loseResultObject.activeSelf);
        Assert.False(result.winResultObject.activeSelf);

        // Stage 0 is expected to hide both extra-time rows, which the test name ties to it having
        // no time limit.
        Common.currentStageData = Stage(0);
        result.OpenResult(false);
        Assert.False(result.specialContAddTime.gameObject.activeSelf);
        Assert.False(result.ad_specialContAddTime.gameObject.activeSelf);

        result.CloseResult();
        Assert.False(result.loseResultObject.activeSelf);
    }

    [Fact]
    public void ViewingTheAdOffersTheBonusOrSaysTheDeviceIsOffline()
    {
        SingleResultController result = BuildResult();

        // With no network, the ad button gives only a CONFIRM dialog with the network message.
        Application.internetReachability = NetworkReachability.NotReachable;
        result.OnViewAd();
        DialogController dialog = Object.FindObjectOfType<DialogController>();
        Assert.Equal(DialogController.DialogType.CONFIRM, dialog.dialogType);
        Assert.Equal(StringDatabase.GetString("SYSTEM_MSG_UnableConnectNetwork"), dialog.message);
        dialog.OnClickedConfirm();

        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        result.OnViewAd();
        dialog = Object.FindObjectOfType<DialogController>();
        Assert.Equal("Watch a video to get 100 bonus coins?", dialog.message);
        // Confirming hides the ad button at once. The 100 coins arrive one frame later.
        dialog.OnClickedConfirm();
        Assert.False(result.rewardViewADs[0].activeSelf);
        EngineLoop.Step();
        Assert.Equal(100, Common.mainUserInfo.GetUserCoin());
    }

    [Fact]
    public void NewMenuButtonsLeaveForTheLobbyMenu()
    {
        SingleResultController result = BuildResult();

        result.GoNewStoreMenu();
        Assert.Equal(MainMenu.SHOP, GameManager.Instance.jumpSelectedLobbyMenuType);
        // The second call overrides the first jump target. The scene change waits about a second
        // behind the loading UI.
        result.GoNewMultiMenu();
        Assert.Equal(MainMenu.MULTI, GameManager.Instance.jumpSelectedLobbyMenuType);
        Assert.True(InGameManager.Instance.loadingUI.activeSelf);
        EngineLoop.Run(1f);
        Assert.Equal("MainLobby", Application.loadedLevelName);
    }

    [Fact]
    public void LoadingPanelClosesAfterTheWaitingTimeAndCallsBackOnce()
    {
        LoadingTopPanel panel = new GameObject("LoadingTopPanel").AddComponent<LoadingTopPanel>();
        int calls = 0;
        panel.closeCallback = () => calls++;

        // The panel closes itself once Common.LoadingWaitingTime has passed and calls its
        // callback.
        EngineLoop.Run(Common.LoadingWaitingTime - 1f);
        Assert.True(panel.gameObject.activeSelf);
        EngineLoop.Run(1.5f);
        Assert.False(panel.gameObject.activeSelf);
        Assert.Equal(1, calls);

        panel.gameObject.SetActive(true);
        EngineLoop.Run(Common.LoadingWaitingTime - 1f);
        // Toggling the panel off and on restarts its timer: LoadingWaitingTime - 1 s after the
        // re-enable it is still shown.
        panel.gameObject.SetActive(false);
        panel.gameObject.SetActive(true);
        EngineLoop.Run(Common.LoadingWaitingTime - 1f);
        Assert.True(panel.gameObject.activeSelf);
        EngineLoop.Run(1.5f);
        // After another 1.5 s, LoadingWaitingTime + 0.5 s have passed since the re-enable, yet
        // calls is still 1, so the callback does not fire again.
        Assert.Equal(1, calls);
    }

    [Fact]
    public void HelpBallReplaysTheKickPathEvery2Point8Seconds()
    {
        GameObject ball = new GameObject("HelpBall");
        // The ball is activated only once both components exist, with the path added before the
        // controller, so the path named SlowKickPath is registered when the controller starts.
        ball.SetActive(false);
        iTweenPath path = ball.AddComponent<iTweenPath>();
        path.pathName = "SlowKickPath";
        path.nodes.Add(new Vector3(0f, 0f, 0f));
        path.nodes.Add(new Vector3(10f, 0f, 0f));
        ball.AddComponent<HelpBallTweenController>();
        ball.transform.position = new Vector3(5f, 5f, 5f);

        ball.SetActive(true);
        // Activation snaps the ball to the path's first node, overriding the position set just
        // before.
        Assert.Equal(new Vector3(0f, 0f, 0f), ball.transform.position);
        // No tween runs during the first 0.5 s. By 1.1 s the ball is partway along the 10-unit
        // path.
        EngineLoop.Run(0.5f);
        Assert.Null(ball.GetComponent<iTween>());
        EngineLoop.Run(0.6f);
        Assert.InRange(ball.transform.position.x, 1f, 4f);
        // At 0.5 + 0.6 + 1.7 = 2.8 s the tween has finished at the last node.
        EngineLoop.Run(1.7f);
        Assert.Null(ball.GetComponent<iTween>());
        Assert.Equal(10f, ball.transform.position.x);
        // At 3.5 s, 0.7 s into the next cycle, exactly one new tween is moving the ball near the
        // start again.
        EngineLoop.Run(0.7f);
        Assert.Single(ball.GetComponents<iTween>());
        Assert.InRange(ball.transform.position.x, 0f, 1f);
    }
}
