using UnityEngine;

/// <summary>
/// Kept across scenes: the language of the string table, the cross-promotion banner, and the lobby
/// menu to open when a game ends.
/// </summary>
public class GameManager : MonoBehaviour
{
    private static GameManager _instance;
    public static GameManager Instance
    {
        get
        {
            if (null == _instance)
            {
                GameObject container = new GameObject("GameManager");
                _instance = container.AddComponent<GameManager>();
                DontDestroyOnLoad(container);
            }

            return _instance;
        }
    }

    public LanguageType defalutLanguage = Common.GetSystemLanguage();

    public string crossPromotionBannerImage_url = string.Empty;
    public string crossPromotionBannerLink_url = string.Empty;
    public bool crossPromotionBannerShowed = true;
    public Texture crossPromotionBannerImage;

    public MainMenu jumpSelectedLobbyMenuType = MainMenu.NONE;
}
