/*
 * Shows the end-of-stage result for single-player play. OpenResult picks the minigame, success or
 * failure handler from the current play mode, and CloseResult hides the win and lose panels. The
 * minigame path turns the player's score into gold, adds the power-ability bonus, credits it to
 * the user, and shows the ad-reward buttons only when some gold was earned. The failure path fills
 * in the continue cost and bonus labels before showing the lose panel. The remaining handlers open
 * dialogs for an ad bonus or a store review, or pick a lobby menu to open and then exit the game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Util;

public partial class SingleResultController : MonoBehaviour
{
	public GameObject winResultObject;
	public GameObject loseResultObject;

	public GameObject minigameResult;
	public GameObject nextStageButton;

	public UIGrid winResultButtons;

	public GameObject[] successStars;
	public GameObject[] rewardViewADs;

	public UILabel continueCostLabel;

	public PlayerController playerController;
	public UILabel rewardCoinLabel;
	public UILabel miniRewardCoinLabel;

	public UILabel miniScoreLabel;

	public int finalRewardGold;

	public UILabel specialContAddBall;
	public UILabel specialContAddTime;
	public UIGrid specialContGrid;

	public UILabel ad_specialContAddBall;
	public UILabel ad_specialContAddTime;
	public UIGrid ad_specialContGrid;

	public GameObject rewardGroup;
	public GameObject continueGroup;
	public GameObject exitButtonGroup;

	public GameObject nextStageEffect;

	public GameObject rewardItemGroup;

	public void OpenResult(bool isSuccess)
	{
		// Play modes other than Single_Mini and Single_Normal open nothing, and isSuccess only
		// matters in Single_Normal.
		if (Common.gamePlayMode == GamePlayMode.Single_Mini) {
			OnMinigameResult ();
		}
		else if (Common.gamePlayMode == GamePlayMode.Single_Normal) {
			if (isSuccess) 
				OnSuccessResult ();
			else
				OnFailResult ();
		}
	}

	public void CloseResult()
	{
		winResultObject.SetActive(false);
		loseResultObject.SetActive(false);
	}

	private void ResetStars(int getStarCount)
	{
		// The loop is fixed at three, so successStars needs at least three entries. Each star's
		// tween is reset so it can play again. Earned star i plays its sound with a second
		// argument of i*0.25, so two stars pass 0 and 0.25.
		for (int i = 0; i < 3; i++)
		{
			UIHelper.ResetForwardTweener(this.successStars[i], true);

			successStars[i].SetActive(getStarCount > i);

			if (getStarCount > i)
				SoundManager.Instance.PlaySFX("Result_Star", i * 0.25f);
		}
	}

	private void OnMinigameResult()
	{
		minigameResult.SetActive (true);

		SoundManager.Instance.PlaySFX ("Result_Win");

		miniScoreLabel.text = playerController.currentScore.ToString ("#,##0");

		// Example: a score of 120 with minigameAddGoldValue 10 gives 1200; a powerAbility of 15
		// adds (int)(1200*0.15) = 180, for 1380. The cast drops any fraction of the bonus.
		finalRewardGold = playerController.currentScore * Common.minigameAddGoldValue;

		finalRewardGold += (int)(finalRewardGold * (Common.mainUserInfo.powerAbility / 100f));

		miniRewardCoinLabel.text = finalRewardGold.ToString ("#,##0");

		Common.mainUserInfo.SetUserGold (finalRewardGold, "MiniGameStageReward");

		// A zero reward hides every ad button.
		for (int i = 0; i < rewardViewADs.Length; i++) {
			rewardViewADs [i].SetActive (finalRewardGold > 0);
		}
	}

	public void OnViewAd()
	{
		// With no network, only a notice dialog is shown. Otherwise, confirming the dialog calls
		// StartStageClearBonusCoinReward.
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			DialogController.CreateDialog(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("SYSTEM_MSG_UnableConnectNetwork"), DialogController.DialogType.CONFIRM);
		} else {
			DialogController.CreateDialog (StringDatabase.GetString ("UI_DialogTitleMessage"), string.Format (StringDatabase.GetString ("UI_StageClearBonusCoinDesc"), Assets.Scripts.Util.FMUtil.FormatComma (Common.stageClearBonusCoinReward)), DialogController.DialogType.CONFIRM_CANCEL, StartStageClearBonusCoinReward);
		}
	}

	public void StartStageClearBonusCoinReward()
	{
		InGameManager.Instance.StartStageClearBonusCoinReward ();

		// The ad buttons are hidden after the bonus starts, so it cannot be requested again from
		// this panel.
		for (int i = 0; i < rewardViewADs.Length; i++) {
			rewardViewADs [i].SetActive (false);
		}
	}

	private void OnFailResult()
	{
		continueCostLabel.text = Common.stageContinueCashValue.ToString ("#,##0");

		specialContAddBall.text = "+" + Common.stageContinueAddBall.ToString ();
		ad_specialContAddBall.text = "+" + Common.ad_stageContinueAddBall.ToString ();

		// Time bonuses apply only to stages with a time limit. For other stages, the time labels
		// are left unchanged and hidden.
		if (Common.currentStageData.limitTime > 0) {
			specialContAddTime.text = "+" + Common.stageContinueAddTime.ToString ();
			ad_specialContAddTime.text = "+" + Common.ad_stageContinueAddTime.ToString ();
		}

		specialContAddTime.gameObject.SetActive (Common.currentStageData.limitTime > 0);
		ad_specialContAddTime.gameObject.SetActive (Common.currentStageData.limitTime > 0);

		// The grids are repositioned after the visibility changes so the remaining labels are laid
		// out again.
		specialContGrid.repositionNow = true;
		ad_specialContGrid.repositionNow = true;

		winResultObject.SetActive(false);
		loseResultObject.SetActive(true);

		SoundManager.Instance.PlaySFX("Result_Fail");
	}

	private IEnumerator OnReviewPopup()
	{
		yield return new WaitForSeconds (1.5f);

		// The stored show count is increased before the dialog appears. Confirming the dialog
		// opens the market URL.
		Prefs.SetInt (PrefsKeys.ReviewPopupShowCount, Prefs.GetInt (PrefsKeys.ReviewPopupShowCount) + 1);

		DialogController.CreateDialog(StringDatabase.GetString("UI_ReviewTitle"), StringDatabase.GetString("UI_ReviewDesc"), DialogController.DialogType.CONFIRM_CANCEL, OnReviewWrite);
	}

	public void OnReviewWrite()
	{
		Application.OpenURL (GameDataBase.GetInstance ().marketUrl);
	}

	public void GoNewMultiMenu()
	{
		// The lobby menu is set on GameManager before OnExitGame, so it is already stored when the
		// exit begins.
		GameManager.Instance.jumpSelectedLobbyMenuType = MainMenu.MULTI;

		InGameManager.Instance.loadingUI.SetActive (true);
		InGameManager.Instance.OnExitGame ();
	}

	public void GoNewStoreMenu()
	{
		GameManager.Instance.jumpSelectedLobbyMenuType = MainMenu.SHOP;

		InGameManager.Instance.loadingUI.SetActive (true);
		InGameManager.Instance.OnExitGame ();
	}
}
