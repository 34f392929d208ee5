using UnityEngine;

/// <summary>The lobby's settings menu.</summary>
public class SettingContainer : MonoBehaviour
{
    public GameObject loginButton;
    public GameObject logoutButton;

    /// <summary>Shows login while signed out of the game service, logout while signed in.</summary>
    public void GoogleLoginButtonUpdate()
    {
        bool isConnected = UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED;

        loginButton.SetActive(!isConnected);
        logoutButton.SetActive(isConnected);
    }
}
