using UnityEngine;
using Assets.Scripts.Util;

public partial class SingleResultController
{
    /// <summary>
    /// The win result: one star for each goal the score reached, the stage's gold for that many
    /// stars, granted at once, and the review request the first time the configured stage is won.
    /// </summary>
    private void OnSuccessResult()
    {
        StageData stageData = Common.currentStageData;
        int score = playerController.currentScore;

        int getStarCount = 0;
        if (score >= stageData.score2)
            getStarCount = 3;
        else if (score >= stageData.score1)
            getStarCount = 2;
        else if (score >= stageData.score0)
            getStarCount = 1;

        ResetStars(getStarCount);

        int[] rewardGolds = { 0, stageData.rewardGold0, stageData.rewardGold1, stageData.rewardGold2 };
        finalRewardGold = rewardGolds[getStarCount];
        rewardCoinLabel.text = FMUtil.FormatComma(finalRewardGold);
        Common.mainUserInfo.SetUserGold(finalRewardGold, "StageReward");

        winResultObject.SetActive(true);
        loseResultObject.SetActive(false);

        SoundManager.Instance.PlaySFX("Result_Win");

        if (stageData.index == GameDataBase.GetInstance().showReviewPopupStageClearIndex && Prefs.GetInt(PrefsKeys.ReviewPopupShowCount) == 0)
        {
            StartCoroutine(OnReviewPopup());
        }
    }
}
