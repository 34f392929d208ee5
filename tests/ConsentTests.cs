/*
 * Tests the intro's consent steps: the Korean terms dialog, the GDPR agreement and its settings
 * dialog, and the back key and quit paths. StartIntro runs the whole intro scene under a chosen
 * device culture. StartGdpr isolates the scene's GDPR controller by starting its Initialize
 * coroutine directly. Each test advances simulated time with EngineLoop before asserting, so the
 * run lengths set how far each flow has got. Prefs and Common carry state between steps of one
 * test, and EngineLoop.Reset is called between restarts within a test. The last test runs
 * Example.dll as a separate process and drives it through its standard input.
 */
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

public class ConsentTests : TestBase
{
    /// <summary>
    /// SetDevice comes before Build so the scene starts under that culture. The seconds must cover
    /// the time the intro needs to reach the screen the caller asserts on.
    /// </summary>
    static IntroScene StartIntro(string cultureName, float seconds)
    {
        SetDevice(cultureName);
        IntroScene scene = IntroScene.Build();
        EngineLoop.Run(seconds);
        return scene;
    }

    /// <summary>The scene's GDPR controller alone, with the intro stopped before its Start.</summary>
    static GDPRController StartGdpr(string countryCode, Action onAgree, bool isIntro = true)
    {
        IntroScene scene = IntroScene.Build();
        // Deactivating the intro manager before any engine step keeps its own flow out of the way,
        // so only the coroutine started below drives the GDPR controller.
        scene.introManager.gameObject.SetActive(false);
        // The country code must be in Common before Initialize runs. The tests use a listed EU
        // code (DE, FR), an unlisted one (US), and "none" for a country that is not yet known.
        Common.gdprCountryCode = countryCode;
        // isIntro selects the dialog: true leads to introGDPRCheckObject and false to
        // settingGDPRCheckObject, as the tests below expect.
        scene.gdprController.StartCoroutine(scene.gdprController.Initialize(onAgree, isIntro));
        // 1.5 s is enough for the first decision. For "none", loadingUI is still shown at that
        // point while the answer is awaited.
        EngineLoop.Run(1.5f);
        return scene.gdprController;
    }

    [Fact]
    public void KoreanTermsWaitForBothTicksAndAreSkippedOnTheNextStart()
    {
        IntroScene scene = StartIntro("ko-KR", 3f);
        Assert.True(scene.introManager.applyTextDialog.activeSelf);

        // Ticking only the top box must leave the dialog open and ApplyPrivate unset, even after 3
        // s more.
        scene.introManager.OnApplyPrivateTop();
        EngineLoop.Run(3f);
        Assert.True(scene.introManager.applyTextDialog.activeSelf);
        Assert.False(Prefs.GetBoolean(PrefsKeys.ApplyPrivate, false));

        // The second tick stores ApplyPrivate at once. The dialog then closes and the lobby loads
        // within the following 6 s.
        scene.introManager.OnApplyPrivateBottom();
        Assert.True(Prefs.GetBoolean(PrefsKeys.ApplyPrivate, false));
        EngineLoop.Run(6f);
        Assert.False(scene.introManager.applyTextDialog.activeSelf);
        Assert.Equal("MainLobby", Application.loadedLevelName);

        // The restart relies on Prefs surviving EngineLoop.Reset. The stored ApplyPrivate is what
        // keeps the dialog hidden on the second start.
        EngineLoop.Reset();
        scene = StartIntro("ko-KR", 2.5f);
        Assert.False(scene.introManager.applyTextDialog.activeSelf);
    }

    [Fact]
    public void EuropeanDeviceAgreesToGdprAndLoadingGoesOn()
    {
        // A German culture gets the GDPR prompt instead of the terms dialog, and loading is held
        // back until the player agrees.
        IntroScene scene = StartIntro("de-DE", 4f);
        Assert.True(scene.gdprController.introGDPRCheckObject.activeSelf);
        Assert.False(scene.introManager.loadingUI.activeSelf);
        Assert.False(scene.introManager.applyTextDialog.activeSelf);

        scene.gdprController.OnAgrre();
        EngineLoop.Run(6f);

        Assert.False(scene.gdprController.introGDPRCheckObject.activeSelf);
        Assert.True(Prefs.GetBoolean(PrefsKeys.isAgreeGDPR, false));
        Assert.True(Common.isGDPRCountry);
        Assert.Equal("MainLobby", Application.loadedLevelName);
    }

    [Fact]
    public void GdprPassesStoredAgreementAndCountriesOutsideTheList()
    {
        // A stored agreement lets both a listed country (FR) and an unlisted one (US) pass without
        // a prompt. onAgree fires exactly once for each.
        Prefs.SetBoolean(PrefsKeys.isAgreeGDPR, true);
        foreach (string code in new[] { "FR", "US" })
        {
            int passed = 0;
            GDPRController gdpr = StartGdpr(code, () => passed++);
            Assert.Equal(1, passed);
            Assert.False(gdpr.introGDPRCheckObject.activeSelf);
            Assert.False(gdpr.loadingUI.activeSelf);
            EngineLoop.Reset();
        }
        // The default of true means this passes only if the key was actually written as false. The
        // last loop pass, US, leaves it that way.
        Assert.False(Prefs.GetBoolean(PrefsKeys.is_GDPR_EU_Country, true));
    }

    [Fact]
    public void UnknownCountryPromptsWhenTheEuServerCannotAnswer()
    {
        int passed = 0;
        // An unknown country first shows loadingUI. When no answer comes within 3 s more, the
        // prompt opens, onAgree is not called, and the player is treated as in a GDPR country.
        GDPRController gdpr = StartGdpr("none", () => passed++);
        Assert.True(gdpr.loadingUI.activeSelf);
        EngineLoop.Run(3f);
        Assert.True(gdpr.introGDPRCheckObject.activeSelf);
        Assert.Equal(0, passed);
        Assert.True(Common.isGDPRCountry);
    }

    [Fact]
    public void DisagreeingInTheIntroQuitsAfterHalfASecond()
    {
        Prefs.SetBoolean(PrefsKeys.isAgreeGDPR, true);
        GDPRController gdpr = StartGdpr("DE", () => { });
        // Reopening the check even after a stored agreement is the path the settings screen uses.
        // Disagreeing from there clears the stored flag.
        gdpr.OnStartGDPRCheck(true);

        gdpr.OnDisagree();
        // Quitting is delayed: it has not happened at 0.3 s but has by 0.7 s. loadingUI covers the
        // wait.
        EngineLoop.Run(0.3f);
        Assert.False(Application.isQuitRequested);
        Assert.True(gdpr.loadingUI.activeSelf);
        EngineLoop.Run(0.4f);
        Assert.True(Application.isQuitRequested);
        Assert.False(Prefs.GetBoolean(PrefsKeys.isAgreeGDPR, true));
    }

    [Fact]
    public void SettingsDialogOffersTheAppCloseAndClosesItself()
    {
        // isIntro false opens the settings variant. Disagreeing there asks for confirmation
        // through settingGDPRAppCloseObject instead of quitting.
        GDPRController gdpr = StartGdpr("DE", () => { }, false);
        Assert.True(gdpr.settingGDPRCheckObject.activeSelf);

        gdpr.OnDisagree();
        Assert.True(gdpr.settingGDPRAppCloseObject.activeSelf);
        gdpr.OnClickCloseAppQuit();
        Assert.False(gdpr.settingGDPRAppCloseObject.activeSelf);
        gdpr.OnCloseSettingGDPRCheckObject();
        Assert.False(gdpr.settingGDPRCheckObject.activeSelf);
        gdpr.OnClickLearnMoreButton();
        Assert.Equal("http://gdpr-info.example:33364/GdprServer/aosdesc.html", Application.openedURL);

        gdpr.OnClickAppQuit();
        EngineLoop.Run(1f);
        Assert.True(Application.isQuitRequested);
    }

    [Fact]
    public void BackKeyQuitsFromTheIntroDialogButNotWhileLoading()
    {
        GDPRController gdpr = StartGdpr("DE", () => { });
        // While loadingUI is active the back key is ignored. Once it is hidden, the same key quits
        // from the intro dialog.
        gdpr.loadingUI.SetActive(true);
        Input.PressKey(KeyCode.Escape);
        EngineLoop.Run(1f);
        Assert.False(Application.isQuitRequested);

        gdpr.loadingUI.SetActive(false);
        Input.PressKey(KeyCode.Escape);
        EngineLoop.Run(1f);
        Assert.True(Application.isQuitRequested);
    }

    [Fact]
    public void BackKeyOnTheTermsOpensTheQuitDialogThenClosesIt()
    {
        StartIntro("ko-KR", 3f);

        // EngineLoop.Step runs a single frame, enough for the key press to open the quit dialog.
        // The second Escape closes that dialog instead of opening another.
        Input.PressKey(KeyCode.Escape);
        EngineLoop.Step();
        DialogController dialog = UnityEngine.Object.FindObjectOfType<DialogController>();
        Assert.Equal(LocalStringDatabase.GetString("SYSTEM_MSG_ApplicationQuitTitle"), dialog.title);
        Assert.Equal("게임을 종료하시겠습니까?", dialog.message);
        Assert.Equal(DialogController.DialogType.CONFIRM_CANCEL, dialog.dialogType);

        Input.PressKey(KeyCode.Escape);
        EngineLoop.Step();
        Assert.Null(UnityEngine.Object.FindObjectOfType<DialogController>());
    }

    [Fact]
    public void ConfirmingTheQuitDialogEndsTheExampleProcess()
    {
        // Example.dll runs as a child process with a Korean LANG. Its scripted input presses back
        // and then confirms the quit dialog.
        ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        start.Environment["LANG"] = "ko_KR.UTF-8";
        Process example = Process.Start(start);
        example.StandardInput.Write("back\nOnClickedConfirm\n");
        // Closing standard input ends the script, so the child sees end of input after the two
        // commands.
        example.StandardInput.Close();
        // The output is read to the end before WaitForExit so that the child cannot block on a
        // full redirected output pipe.
        string output = example.StandardOutput.ReadToEnd();
        example.WaitForExit();

        Assert.Contains("> OnClickedConfirm", output);
        Assert.DoesNotContain("Quit22", output);
        Assert.DoesNotContain("MainLobby", output);
        Assert.NotEqual(0, example.ExitCode);
    }
}
