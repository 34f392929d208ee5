using UnityEngine;

/// <summary>The game scene's root.</summary>
public class InGameManager : MonoBehaviour
{
    private static InGameManager _instance;
    public static InGameManager Instance
    {
        get
        {
            if (null == _instance)
                _instance = FindObjectOfType<InGameManager>();

            return _instance;
        }
    }

    public GameObject loadingUI;

    /// <summary>Leaves the game for the lobby.</summary>
    public void OnExitGame()
    {
        Application.LoadLevelAsync("MainLobby");
    }

    /// <summary>Shows a reward video; watched to its end, it gives the stage clear bonus.</summary>
    public void StartStageClearBonusCoinReward()
    {
        AdMobMediationManager.Instance.ShowRewardVideo(OnStageClearBonusCoinReward);
    }

    void OnStageClearBonusCoinReward(bool isFinished)
    {
        if (!isFinished)
            return;

        Common.mainUserInfo.SetUserGold(Common.stageClearBonusCoinReward, "StageClearBonusCoinReward");
    }
}
