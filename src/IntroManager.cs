/*
 * Runs the intro screen: Awake fixes the UI fit, screen resolution and frame rate, Start sets up
 * prefs, login and string tables, then starts the StartLoading coroutine. StartLoading shows the
 * logo and then the intro group. For Korean devices it waits until both privacy boxes are ticked,
 * then hands off to the GDPR check. The GDPR check ends in OnAgreeGDPR, which runs
 * GameLoadingStart. That coroutine loads game and user data, registers in-app products and sets up
 * ads, billing and the AI. It then loads the MainLobby scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Assets.Scripts.Common;
using LitJson;
using Debug = UnityEngine.Debug;

/// <summary>
/// 인트로 화면의 로직 처리
/// </summary>
public class IntroManager : MonoBehaviour
{
    /// <summary>
    /// Handle for the MainLobby load; GameLoadingStart holds activation on it until the delay has
    /// passed.
    /// </summary>
    private AsyncOperation async;

    public UIRoot uiRoot;
    public UILabel versionLabel;
    public UIAnchor topRightAnchor;
    public GameObject loadingUI;
    public GameObject companyLogo;
    public GameObject applyTextDialog;
    public GDPRController gdprController;
    public GameObject introGruop;

    /// <summary>
    /// Tick states of the two privacy boxes; the ApplyPrivate pref is written only when both are
    /// true.
    /// </summary>
    private bool isTopEnable;
    private bool isBottomEnable;
    public GameObject topSelected;
    public GameObject bottomSelected;

    /// <summary>
    /// Filled in by TShowBoard, which Awake calls first.
    /// </summary>
    public AndroidJavaClass TJC = null;
    public AndroidJavaObject TJO = null;

    void Awake()
    {
        Debug.Log("===IntroManager---AWake");

        TShowBoard();

        // Each child is looked up and changed only if it exists, so a missing child is skipped
        // rather than throwing.
        if (introGruop.transform.Find("TitleLabel") != null)
            introGruop.transform.Find("TitleLabel").gameObject.SetActive(false);

        if (introGruop.transform.Find("Logo/BallSprite (1)") != null)
            introGruop.transform.Find("Logo/BallSprite (1)").gameObject.SetActive(false);

        if (introGruop.transform.Find("Logo/TitleLabel") != null)
            introGruop.transform.Find("Logo/TitleLabel").gameObject.SetActive(false);

        if (introGruop.transform.Find("Logo/TitleLabel (2)") != null)
            introGruop.transform.Find("Logo/TitleLabel (2)").GetComponent<UILabel>()
            .text = "      FOOTBALL";

        if (introGruop.transform.Find("Logo/SubTitle_AOS") != null)
            introGruop.transform.Find("Logo/SubTitle_AOS").GetComponent<UILabel>()
                .text = "SUPERSTAR";

        // Both start hidden; StartLoading turns the intro group on after the logo has shown for a
        // second.
        loadingUI.SetActive(false);
        introGruop.SetActive(false);

        Input.multiTouchEnabled = true;

        PlatformToolsManager.Instance.Initialize();

        FacebookManager.Instance.Initialize();

        // A screen taller than 16:9 fits by width and anything else fits by height. For example,
        // 1080x2160 has a ratio of 2.0, which takes the width branch.
        if (PlatformToolsManager.Instance.isiPhoneXDevice)
        {
            // 아이폰X 디바이스 계열.
            uiRoot.fitWidth = true;
            uiRoot.fitHeight = false;
            topRightAnchor.pixelOffset = new Vector2(0.0f, -100.0f);
        }
        else if ((float)Screen.height / Screen.width > 1.7777777777777777777777777777778f)
        {
            uiRoot.fitWidth = true;
            uiRoot.fitHeight = false;
        }
        else
        {
            uiRoot.fitWidth = false;
            uiRoot.fitHeight = true;
        }
        
        // 유럽 국가 여부 체크.
        Common.GetGDPRCountryCode();
        // Reads Common.isGDPRCountry after GetGDPRCountryCode has run; automatic Facebook
        // app-event logging is turned on only when that flag is false.
        FacebookManager.Instance.fbSetAutologAppEventsEnabled(!Common.isGDPRCountry);

        // 18:9 화면 트릭으로 해상도 빼와서 돌려치기.
        if ((float)Screen.height / Screen.width > 1.7777777777777777777777777777778f)
        {
            // For a screen taller than 16:9, the width is rebuilt from the height at 16:9. For
            // 1440x2960 this gives 2960/16*9 = 185*9 = 1665, so the resolution is 1665x2960
            // (integer division). Any other screen is scaled to 70%, so 720x1280 becomes 504x896.
            Screen.SetResolution(Screen.height / 16 * 9, Screen.height, true);
        }
        else
        {
            Screen.SetResolution((int)(Screen.width * 0.7f), (int)(Screen.height * 0.7f), true);
        }

        // vSync is turned off so that targetFrameRate is the setting that caps the frame rate.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 45;

        versionLabel.text = "VER." + PlatformToolsManager.Instance.clientVersion + " " + PlatformToolsManager.Instance.clientVersionCode;
        versionLabel.text = "";
    }

    // Use this for initialization
    public void Start()
    {
        // Prefs is set up first because StartLoading and the GDPR check read it.
        Prefs.Initialize();
        LoginManager.Instance.Initialize();

        /// Localize String 준비......
        LocalStringDatabase.Initialize(Common.GetSystemLanguage());

        /// 국가코드 준비...
        CountryCodeDatabase.Initialize();

        StartCoroutine(StartLoading());
    }

    /// <summary>
    /// Called by the top privacy box; it flips that box and its marker. The pref is saved only once
    /// both boxes are ticked, and unticking later does not clear it.
    /// </summary>
    public void OnApplyPrivateTop()
    {
        isTopEnable = !isTopEnable;
        topSelected.SetActive(isTopEnable);

        if (isBottomEnable && isTopEnable)
        {
            Prefs.SetBoolean(PrefsKeys.ApplyPrivate, true);
        }
    }

    public void OnApplyPrivateBottom()
    {
        isBottomEnable = !isBottomEnable;
        bottomSelected.SetActive(isBottomEnable);

        if (isBottomEnable && isTopEnable)
        {
            Prefs.SetBoolean(PrefsKeys.ApplyPrivate, true);
        }
    }

    public void OnCheckGDPR()
    {
        // With no stored value the default is true, so a device whose country is unknown gets the
        // GDPR notice. Either branch ends in OnAgreeGDPR: directly here, or as the callback passed
        // to the controller.
        if(Prefs.GetBoolean(PrefsKeys.is_GDPR_EU_Country, true)){
            Debug.Log("Check111=========");
            // 유럽국가일 경우 고지팝업 체크하여 띄우기.
            StartCoroutine(gdprController.Initialize(OnAgreeGDPR, true));
        }else {
            Common.isGDPRCountry = false;
            OnAgreeGDPR();
            
            Debug.Log("Check222=========");
        }
    }
    
    /// <summary>
    /// GDPR 통과 시 동의 버튼 클릭 후 진행 처리할 로직
    /// </summary>
    public void OnAgreeGDPR()
    {
        StartCoroutine(GameLoadingStart());
    }
    
    /// <summary>
    /// 인트로 화면 구성.
    /// </summary>
    public IEnumerator StartLoading()
    {
        // The logo tween is reset so it plays from the start each time.
        companyLogo.SetActive(true);

        Assets.Scripts.Util.FMUtil.ResetTweener(companyLogo);

        yield return new WaitForSeconds(1.0f);

        introGruop.SetActive(true);

        yield return new WaitForSeconds(1.0f);

        companyLogo.gameObject.SetActive(false);

        // Only a "kr" device that has not agreed yet sees the dialog. The loop checks the pref
        // once per frame until both OnApplyPrivate handlers have set it.
        if ("kr" == Common.GetDeviceLangByAds() && !Prefs.GetBoolean(PrefsKeys.ApplyPrivate, false))
        {
            applyTextDialog.SetActive(true);

            while (!Prefs.GetBoolean(PrefsKeys.ApplyPrivate, false))
                yield return null;
        }

        applyTextDialog.SetActive(false);

        OnCheckGDPR();
        
        yield return null;
    }
    
    public void EndLoginCheck()
    {
    }

    /// <summary>
    /// 간판 광고 데이터 다운로드...
    /// </summary>
    /// <returns></returns>
    IEnumerator CheckCrossPromotion()
    {
        // Fetches a JSON list of cross-promotion banners, then downloads the banner image into
        // GameManager.
        Debug.Log("Banner URL : " + GameDataBase.GetInstance().crossPromotionURL);

        using (WWW www = new WWW(GameDataBase.GetInstance().crossPromotionURL))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error) == true)
            {
                JsonData jsonData = JsonMapper.ToObject(www.text);

                if (Assets.Scripts.Util.FMUtil.JsonDataContainsKey(jsonData, "notilistcnt") && (int)jsonData["notilistcnt"] > 0)
                {
                    for (int i = 0; i < jsonData["notilist"].Count; i++)
                    {
                        string value = (string)jsonData["notilist"][i]["id"];

                        GameManager.Instance.crossPromotionBannerImage_url = (string)jsonData["notilist"][i]["url"] + ".png";
                        GameManager.Instance.crossPromotionBannerLink_url = "market://details?id=" + value;
                    }
                }
            }

            www.Dispose();
        }

        Debug.Log("Banner URL : " + GameManager.Instance.crossPromotionBannerImage_url);

        // If no image URL was set, crossPromotionBannerShowed is set to true. Otherwise it is
        // cleared and the image is downloaded; the texture is stored only if the download has no
        // error and returns a texture.
        if (GameManager.Instance.crossPromotionBannerImage_url != string.Empty)
        {
            GameManager.Instance.crossPromotionBannerShowed = false;

            WWW downloadWWW = new WWW(GameManager.Instance.crossPromotionBannerImage_url);
            yield return downloadWWW;

            if (string.IsNullOrEmpty(downloadWWW.error) == true && downloadWWW.texture != null)
            {
                GameManager.Instance.crossPromotionBannerImage = downloadWWW.texture;
            }

            downloadWWW.Dispose();
            downloadWWW = null;
        }
        else
        {
            GameManager.Instance.crossPromotionBannerShowed = true;
        }

        yield return null;
    }

    /// <summary>
    /// 게임 데이터, 유저 데이터, 인 앱 정보 초기화 후 메인 로비 로딩
    /// </summary>
    /// <returns></returns>
    IEnumerator GameLoadingStart()
    {
        // BGM is set up first, and the intro track starts only if nothing is already playing.
        SoundManager.Instance.InitializeBGM();
        if (!SoundManager.Instance.IsPlayBGM())
        {
            SoundManager.Instance.PlayBGM(BGMSound.INTRO);
        }
        
        /// 게임 기본 정보 초기화
        GameDataBase.GetInstance().Initialize();
        // Game data must be loaded before InAppItemIDInitialize, because that reads the shop and
        // package lists.
        GameDataBase.GetInstance().LoadData();

        /// 유저 플레이 데이터 초기화(local prefs, 구글플레이 클라우드........)
        Common.mainUserInfo = new UserInfo();
        Common.mainUserInfo.LoadData();
        InAppItemIDInitialize();

        AdMobMediationManager.Instance.Initialize();

        yield return null;

        VelrovoIABManager.Instance.Initialize();

        Common.GetCountryCode();

        yield return new WaitForSeconds(0.5f);

        MultiAIManager.Instance.Initialize();
        NetworkManager.Instance.ResetBattleInfo();

        // With allowSceneActivation false, Unity stops the load's progress at 0.9 until activation
        // is allowed. The loop waits for that point, then waits one more second before the lobby
        // is shown.
        async = Application.LoadLevelAsync("MainLobby");
        async.allowSceneActivation = false;
        while (async.progress < 0.9f)
        {
            yield return null;
        }
        yield return new WaitForSeconds(1.0f);
        async.allowSceneActivation = true;
    }

    /// <summary>
    /// 인 앱 초기화............
    /// </summary>
    void InAppItemIDInitialize()
    {
        /// IOS 인 앱 초기화..........
        IOSNativeSettings.Instance.InAppProducts.Clear();
        /// 구글플레이 인 앱 초기화...
        UltimateMobileSettings.Instance.InAppProducts.Clear();

        /// 게임 코인 아이템 인 앱 등록...
        for (int i = 0; i < GameDataBase.GetInstance().shopDatase.Count; i++)
        {
            // Items whose itemId is "none" are skipped, so they are not registered as products.
            if (GameDataBase.GetInstance().shopDatase[i].itemId == "none")
            {
                continue;
            }

            /// IOS 인 앱 등록...
            IOSProductTemplate promoKeysIOS = new IOSProductTemplate();
            promoKeysIOS.IsOpen = true;
            promoKeysIOS.Id = GameDataBase.GetInstance().shopDatase[i].itemId;
            promoKeysIOS.PriceTier = ISN_InAppPriceTier.Tier1;
            promoKeysIOS.DisplayName = GameDataBase.GetInstance().shopDatase[i].localPrice;
            promoKeysIOS.ProductType = ISN_InAppType.Consumable;
            IOSNativeSettings.Instance.InAppProducts.Add(promoKeysIOS);

            /// 구글플레이 인 앱 등록...
            UM_InAppProduct promoKeys = new UM_InAppProduct();
            promoKeys.IsOpen        = true;
            promoKeys.id            = GameDataBase.GetInstance().shopDatase[i].itemId;
            promoKeys.Type          = UM_InAppType.Consumable;
            promoKeys.PriceTier     = ISN_InAppPriceTier.Tier1;
            promoKeys.Texture       = null;
            promoKeys.DisplayName   = GameDataBase.GetInstance().shopDatase[i].localPrice;
            promoKeys.Description   = string.Empty;
            promoKeys.IOSId         = GameDataBase.GetInstance().shopDatase[i].itemId;
            promoKeys.AndroidId     = string.Empty;
            promoKeys.WP8Id         = string.Empty;
            promoKeys.AmazonId      = string.Empty;
            UltimateMobileSettings.Instance.AddProduct(promoKeys);
        }

        /// 게임 패키지 아이템 인 앱 등록...
        for (int i = 0; i < GameDataBase.GetInstance().packageDatase.Count; i++)
        {
            if (GameDataBase.GetInstance().packageDatase[i].itemId == "none")
            {
                continue;
            }

            /// IOS 인 앱 등록...
            IOSProductTemplate promoKeysIOS = new IOSProductTemplate();
            promoKeysIOS.IsOpen = true;
            promoKeysIOS.Id = GameDataBase.GetInstance().packageDatase[i].itemId;
            promoKeysIOS.PriceTier = ISN_InAppPriceTier.Tier1;
            promoKeysIOS.DisplayName = GameDataBase.GetInstance().packageDatase[i].localPrice;
            if (GameDataBase.GetInstance().packageDatase[i].isNonConsume == true)
            {
                promoKeysIOS.ProductType = ISN_InAppType.NonConsumable;
            }
            else
            {
                promoKeysIOS.ProductType = ISN_InAppType.Consumable;
            }
            IOSNativeSettings.Instance.InAppProducts.Add(promoKeysIOS);

            /// 구글플레이 인 앱 등록...
            UM_InAppProduct promoKeys = new UM_InAppProduct();
            promoKeys.IsOpen        = true;
            promoKeys.id            = GameDataBase.GetInstance().packageDatase[i].itemId;
            if (GameDataBase.GetInstance().packageDatase[i].isNonConsume == true)
            {
                promoKeys.Type      = UM_InAppType.NonConsumable;
            }
            else
            {
                promoKeys.Type      = UM_InAppType.Consumable;
            }
            promoKeys.PriceTier     = ISN_InAppPriceTier.Tier1;
            promoKeys.Texture       = null;
            promoKeys.DisplayName   = GameDataBase.GetInstance().packageDatase[i].localPrice;
            promoKeys.Description   = string.Empty;
            promoKeys.IOSId         = GameDataBase.GetInstance().packageDatase[i].itemId;
            promoKeys.AndroidId     = string.Empty;
            promoKeys.WP8Id         = string.Empty;
            promoKeys.AmazonId      = string.Empty;
            UltimateMobileSettings.Instance.AddProduct(promoKeys);
        }
    }

    void Update()
    {
        // The back key is handled only while the privacy dialog is visible. An open
        // DialogController gets the key; if there is none, a quit confirmation is shown instead.
        if (Input.GetKeyDown(KeyCode.Escape) && applyTextDialog.activeInHierarchy)
        {
            DialogController dialog = FindObjectOfType<DialogController>();

            if (dialog != null)
            {
                dialog.AndroidBackKey();
            }
            else
            {
                SoundManager.Instance.PlaySFX("sys_back_button");

                //팝업 빠져나가기 컨펌 출력....
                DialogController.CreateDialog(LocalStringDatabase.GetString("SYSTEM_MSG_ApplicationQuitTitle"),
                                                    LocalStringDatabase.GetString("SYSTEM_MSG_ApplicationQuitMsg"),
                                                    DialogController.DialogType.CONFIRM_CANCEL,
                                                    OnConfirmApplicationQuit);
            }
        }
    }

    void OnConfirmApplicationQuit()
    {
        // Disposes each thread of the current process and then kills the process.
        foreach (ProcessThread pt in Process.GetCurrentProcess().Threads)
        {
            pt.Dispose();
        }
        Process.GetCurrentProcess().Kill();

        Debug.Log("Quit22");
        Application.Quit();
    }
    
    public void TShowBoard()
    {
        // Fetches the current Android activity from UnityPlayer and, if there is one, calls its
        // ShowBoard method.
        TJC = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        TJO = TJC.GetStatic<AndroidJavaObject>("currentActivity");
        if (TJO != null)TJO.Call("ShowBoard");
    }
}
