using UnityEngine;

/// <summary>The multi game's match: the two players' icons. The rival's details are set when a
/// match is made.</summary>
public class NetworkManager : MonoBehaviour
{
    private static NetworkManager _instance;
    public static NetworkManager Instance
    {
        get
        {
            if (null == _instance)
            {
                GameObject container = new GameObject("NetworkManager");
                _instance = container.AddComponent<NetworkManager>();
                DontDestroyOnLoad(container);
            }

            return _instance;
        }
    }

    public Texture mainUserIcon;
    public Texture rivalUserIcon;

    /// <summary>Forgets the last match's rival.</summary>
    public void ResetBattleInfo()
    {
        rivalUserIcon = null;
        Common.rivalUserInfo = new UserInfo();
    }
}
