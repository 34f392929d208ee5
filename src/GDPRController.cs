using System;
using UnityEngine;
using System.Diagnostics;
using System.Collections;

public class GDPRController : MonoBehaviour
{
    public UILabel debugLabel;
	
	public GameObject introGDPRCheckObject;
    public GameObject settingGDPRCheckObject;
    public GameObject settingGDPRAppCloseObject;
    public GameObject loadingUI;
    public GameObject introCloseButton;
    public GameObject settingCloseButton;

    public System.Action onAgree;

    public bool isIntro;

    private string[] gdprCountryCodes = { "gr", "nl", "dk", "de", "lv", "ro", "lu", "lt", "mt", "be", "bg", "se", "es", "sk", "si", "ie", "ee", "gb", "at", "it", "cz", "hr", "cy", "pt", "pl", "fr", "fi", "hu", "is", "li", "no" };
	
    void Awake()
    {
        debugLabel.gameObject.SetActive(false);
        introGDPRCheckObject.SetActive(false);
        settingGDPRCheckObject.SetActive(false);
        settingGDPRAppCloseObject.SetActive(false);
    }

    public IEnumerator Initialize(System.Action onAgree, bool isIntro)
    {
        this.onAgree = onAgree;
        this.isIntro = isIntro;

        if (isIntro)
        {
            yield return new WaitForSeconds(1.0f);
        }
        else
        {
            yield return new WaitForSeconds(0.1f);
        }

        if (MainLobbyManager._instance != null)
        {
            MainLobbyManager._instance.loadingUI.SetActive(true);
        }
        else
        {
            loadingUI.SetActive(true);
        }

        bool isStartGDPR = false;
        if (Common.gdprCountryCode == "none" || Common.gdprCountryCode == "UN" || Common.gdprCountryCode == string.Empty)
        {
            if (debugLabel.gameObject.activeInHierarchy)
                debugLabel.text += "\nNone GDPR Country Code, Start Check EU Web Server : " + Common.gdprCountryCode;

            StartCoroutine(CheckEUWebServer());
        }
        else
        {
            for (int i = 0; i < gdprCountryCodes.Length; i++)
            {
                if (gdprCountryCodes[i].Equals(Common.gdprCountryCode, StringComparison.OrdinalIgnoreCase))
                {
                    isStartGDPR = true;
                    break;
                }
            }

            yield return new WaitForSeconds(0.1f);

            if (debugLabel.gameObject.activeInHierarchy)
                debugLabel.text += "\nCheck GDPR Country Code : " + Common.gdprCountryCode + " , " + isStartGDPR;

            if (isStartGDPR)
            {
                Prefs.SetBoolean(PrefsKeys.is_GDPR_EU_Country, true);
                Common.isGDPRCountry = true;

                if (!Prefs.GetBoolean(PrefsKeys.isAgreeGDPR, false))
                {
                    OnStartGDPRCheck(isIntro);
                }
                else
                {
                    PassGDPR();
                }
            }
            else
            {
                Prefs.SetBoolean(PrefsKeys.is_GDPR_EU_Country, false);
                PassGDPR();
            }
        }
    }

    public void OnStartGDPRCheck(bool isIntro)
    {
        this.isIntro = isIntro;

        if (MainLobbyManager._instance != null)
        {
            MainLobbyManager._instance.loadingUI.SetActive(false);
        }
        else
        {
            loadingUI.SetActive(false);
        }

        if (isIntro)
        {
            introGDPRCheckObject.SetActive(true);
            settingGDPRCheckObject.SetActive(false);
        }
        else
        {
            introGDPRCheckObject.SetActive(false);
            settingGDPRCheckObject.SetActive(true);
        }

        introCloseButton.SetActive(true);
        settingCloseButton.SetActive(true);
    }

    public void OnAgrre()
    {
        if (introGDPRCheckObject.activeInHierarchy)
            introGDPRCheckObject.SetActive(false);

        if (settingGDPRCheckObject.activeInHierarchy)
            settingGDPRCheckObject.SetActive(false);

        Prefs.SetBoolean(PrefsKeys.isAgreeGDPR, true);

        if (onAgree != null)
        {
            onAgree();
        }
    }

    public void OnDisagree()
    {
        if (isIntro)
        {
            AppQuit();
        }
        else
        {
            settingGDPRAppCloseObject.SetActive(true);
        }
    }

    public void OnCloseSettingGDPRCheckObject()
    {
        if (settingGDPRCheckObject.activeInHierarchy)
            settingGDPRCheckObject.SetActive(false);
    }

    public void OnClickAppQuit()
    {
        AppQuit();
    }

    public void OnClickCloseAppQuit()
    {
        settingGDPRAppCloseObject.SetActive(false);
    }

    public void PassGDPR()
    {
        if (MainLobbyManager._instance != null)
        {
            MainLobbyManager._instance.loadingUI.SetActive(false);
        }
        else
        {
            loadingUI.SetActive(false);
        }

        if (introGDPRCheckObject.activeInHierarchy)
        {
            introGDPRCheckObject.SetActive(false);
        }

        if (settingGDPRCheckObject.activeInHierarchy)
            settingGDPRCheckObject.SetActive(false);

        if (onAgree != null)
        {
            onAgree();
        }
    }
	
	public void OnClickLearnMoreButton()
    {
        Application.OpenURL("http://gdpr-info.example:33364/GdprServer/aosdesc.html");
    }

    IEnumerator CheckEUWebServer()
    {
        //서버네트워크
        string url = "http://gdpr-info.example:33364/GdprServer/euip.aspx";
        //유니티 3.5.5f 버전 이후 타임아웃 프로퍼티가 미동작하여 별도의 타임아웃 체크 로직 추가
        float timer = 0.0f;
        float timeOut = 3f;
        bool failed = false;
        WWW www = new WWW(url);
        do
        {
            //timeout check
            if (timer > timeOut)
            {
                failed = true;
                break;
            }
            timer += Time.deltaTime;
            yield return null;
        } while (!www.isDone);
        if (failed || !string.IsNullOrEmpty(www.error))
        {
            UnityEngine.Debug.LogError("www.error=" + www.error);


            if (debugLabel.gameObject.activeInHierarchy)
                debugLabel.text += "\nChecked EU Web Server WWW error OR TimeOut";
            www.Dispose();

            //enum 서버 죽으면 enum 서버가 체크하여 CountryCode를 보내주지 않음 
            //이런 경우 기존 로직상 무조건 타게 됨
            Common.isGDPRCountry = true;
            Prefs.SetBoolean(PrefsKeys.is_GDPR_EU_Country, true);

            if (!Prefs.GetBoolean(PrefsKeys.isAgreeGDPR, false))
            {
                OnStartGDPRCheck(isIntro);
            }
            else
            {
                PassGDPR();
            }
            yield break;
        }

        if (debugLabel.gameObject.activeInHierarchy)
            debugLabel.text += "\nChecked EU Web Server : " + www.text;
        if (www.text == "Y")
        {
            Common.isGDPRCountry = true;
            Prefs.SetBoolean(PrefsKeys.is_GDPR_EU_Country, true);

            if (!Prefs.GetBoolean(PrefsKeys.isAgreeGDPR, false))
            {
                OnStartGDPRCheck(isIntro);
            }
            else
            {
                PassGDPR();
            }
        }
        else
        {
            Common.isGDPRCountry = false;
            Prefs.SetBoolean(PrefsKeys.is_GDPR_EU_Country, false);
            PassGDPR();
        }

        www.Dispose();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && isIntro)
        {
            if (MainLobbyManager._instance != null && MainLobbyManager._instance.loadingUI.gameObject.activeInHierarchy)
                return;

            if (loadingUI.gameObject.activeInHierarchy)
                return;

            DialogController dialog = FindObjectOfType<DialogController>();
            if (dialog != null)
            {
                dialog.AndroidBackKey();
                return;
            }

            if (introGDPRCheckObject.activeInHierarchy)
            {
                SoundManager.Instance.PlaySFX("sys_back_button");
                AppQuit();
            }
        }
    }

    public void AppQuit()
    {
        StartCoroutine(OnConfirmAppQuit());
    }
    IEnumerator OnConfirmAppQuit()
    {
        Prefs.SetBoolean(PrefsKeys.isAgreeGDPR, false);

        if (MainLobbyManager._instance != null)
        {
            MainLobbyManager._instance.loadingUI.SetActive(true);
        }
        else
        {
            loadingUI.SetActive(true);
        }

        yield return new WaitForSeconds(0.5f);

        if (MainLobbyManager._instance != null)
        {
            MainLobbyManager._instance.loadingUI.SetActive(false);
        }
        else
        {
            loadingUI.SetActive(false);
        }

#if UNITY_ANDROID && !UNITY_EDITOR
		System.Diagnostics.ProcessThreadCollection pt = Process.GetCurrentProcess().Threads;
		
		foreach (System.Diagnostics.ProcessThread entry in pt)
		{
			entry.Dispose();
		}
		Process.GetCurrentProcess().Kill();
#endif

        UnityEngine.Debug.Log("Quit11");

        Application.Quit();
    }
}
