/*
 * Wraps connecting to and disconnecting from the game service in a singleton. LoginCheck and
 * LogOut record an optional loading object plus a listener object and method name, then start the
 * connect or disconnect. EndLoginWork is the single exit for every path. It hides the loading
 * object, notifies the listener through SendMessage and clears the recorded state. It then copies
 * the player name into the user info and updates the lobby labels.
 */
using UnityEngine;

using UnionAssets.FLE;

using SA.Common.Pattern;

public class LoginManager : MonoBehaviour
{
	/// <summary>
	/// 싱글톤 선언......
	/// </summary>
    private static LoginManager _instance;
    /// <summary>
    /// Looks for an existing LoginManager in the scene first. If there is none, it creates one on a
    /// new GameObject that survives scene loads.
    /// </summary>
    public static LoginManager Instance
    {
        get
        {
            if (null == _instance)
            {
                _instance = FindObjectOfType<LoginManager>();

                if (!_instance)
                {
					GameObject container = new GameObject();
					container.name = "LoginManager";
					_instance = container.AddComponent(typeof(LoginManager)) as LoginManager;
					DontDestroyOnLoad(container);
                }
            }

            return _instance;
        }
    }

	bool resetAdmob;

	GameObject loadingObject;
	GameObject eventListenerObject;
	string listenerFuncName;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

	/// <summary>
	/// Clears any recorded caller state; IntroManager.Start calls this.
	/// </summary>
	public void Initialize()
	{
		resetAdmob = false;
		loadingObject = null;
		eventListenerObject = null;
		listenerFuncName = string.Empty;
	}

    public void LoginCheck(GameObject loadingObject = null, GameObject eventListenerObject = null, string listenerFuncName = "", bool resetAdmob = false)
    {
		this.resetAdmob = resetAdmob;
        this.loadingObject = loadingObject;
        this.eventListenerObject = eventListenerObject;
        this.listenerFuncName = listenerFuncName;

		// With no network, or when already connected, the caller is notified straight away through
		// EndLoginWork.
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			EndLoginWork();
			return;
		}
		
		if (UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED)
		{
            EndLoginWork();
		}
		else
		{
            if (loadingObject != null)
            {
                loadingObject.SetActive(true);
            }

			UM_GameServiceManager.Instance.Connect();
			// Each handler is removed before it is added, so repeated calls leave only one
			// subscription per event.
			UM_GameServiceManager.OnPlayerConnected -= OnPlayerConnected;
			UM_GameServiceManager.OnPlayerConnected += OnPlayerConnected;
			UM_GameServiceManager.OnPlayerDisconnected -= OnPlayerDisconnected;
			UM_GameServiceManager.OnPlayerDisconnected += OnPlayerDisconnected;
		}
    }

	public void LogOut(GameObject loadingObject = null, GameObject eventListenerObject = null, string listenerFuncName = "")
	{
		this.loadingObject = loadingObject;
		this.eventListenerObject = eventListenerObject;
		this.listenerFuncName = listenerFuncName;

		// A logout when not connected, or when offline, simply finishes and notifies the caller.
		if( UM_GameServiceManager.Instance.ConnectionSate != UM_ConnectionState.CONNECTED || 
			Application.internetReachability == NetworkReachability.NotReachable)
		{
			EndLoginWork();
			return;
		}

		if (UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED)
		{
            if (loadingObject != null)
            {
                loadingObject.SetActive(true);
            }

			UM_GameServiceManager.OnPlayerDisconnected -= OnPlayerDisconnected;
			UM_GameServiceManager.OnPlayerDisconnected += OnPlayerDisconnected;
			UM_GameServiceManager.Instance.Disconnect();
		}
		else
		{
			EndLoginWork();
		}
	}

	public void OnPlayerConnected()
	{
		// Cloud save is set up before EndLoginWork notifies the caller.
		GameCloudSaveManager.Instance.Initialize();


		EndLoginWork();
	}

	public void OnPlayerDisconnected()
	{
		EndLoginWork();
	}

	public void EndLoginWork()
	{
        if (loadingObject != null)
		{
			loadingObject.SetActive(false);
		}
		
		if (eventListenerObject != null && !string.IsNullOrEmpty(listenerFuncName))
		{
			// The listener method receives this manager as its argument; DontRequireReceiver means
			// a missing method does not raise an error.
			eventListenerObject.SendMessage(listenerFuncName, this, SendMessageOptions.DontRequireReceiver);
		}

		resetAdmob = false;
		loadingObject = null;
		eventListenerObject = null;
		listenerFuncName = string.Empty;

        // Runs after the caller state has been cleared. It needs Common.mainUserInfo, which
        // GameLoadingStart creates.
        Common.mainUserInfo.userUUID = UM_GameServiceManager.Instance.player.Name;

		// The lobby UI is updated only when a MainLobbyManager exists. The Google login button is
		// refreshed only while the settings panel is active.
		if (MainLobbyManager._instance != null)
		{
            MainLobbyManager._instance.homePlayerInfoController.nameLabel.text = Common.mainUserInfo.userUUID;

			if (MainLobbyManager._instance.settingContainer.gameObject.activeInHierarchy)
			{
				MainLobbyManager._instance.settingContainer.GoogleLoginButtonUpdate();
			}
		}
	}
}
