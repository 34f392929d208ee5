/*
 * The lobby's root object. It registers itself as _instance on Awake, opens the charge shop on
 * request, and writes the player's coin and cash into the two labels with group separators.
 */
using UnityEngine;
using Assets.Scripts.Util;

/// <summary>The lobby scene's root; _instance is set while the lobby is loaded.</summary>
public class MainLobbyManager : MonoBehaviour
{
    public static MainLobbyManager _instance;

    public GameObject loadingUI;
    public HomePlayerInfoController homePlayerInfoController;
    public SettingContainer settingContainer;
    public GameObject chargeShopMenu;
    public UILabel goldLabel;
    public UILabel cashLabel;

    void Awake()
    {
        _instance = this;
    }

    public void OnClickedChargeShop()
    {
        chargeShopMenu.SetActive(true);
    }

    public void UpdateGoldCashMenu()
    {
        // For example, 12500 coins shows as "12,500".
        goldLabel.text = FMUtil.FormatComma(Common.mainUserInfo.GetUserCoin());
        cashLabel.text = FMUtil.FormatComma(Common.mainUserInfo.GetUserCash());
    }
}
