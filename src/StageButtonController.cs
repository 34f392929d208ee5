/*
 * Sets up one stage button on the stage map. Initialize takes the cleared state, star count and
 * current-stage flag from its caller, while Reset works them out again from Common.mainUserInfo.
 * Both methods label the last stage of each group FINAL, gray the background of uncleared stages
 * other than the current one, and color the label by state. A click passes the stored StageData to
 * clickedCallFunction when one is set.
 */
using UnityEngine;

public class StageButtonController : MonoBehaviour
{
	private StageData stageData;

	public System.Action<StageData> clickedCallFunction;
	public UILabel stageLabel;

	public GameObject[] stars;

	public UISprite stageBG;

	public GameObject currentBG;

	public GameObject rewardIcon;

	public void Initialize(StageData stageData, bool isCleared, int getStars = 0, bool isCurrentStage = false)
	{
		this.stageData = stageData;

		// Example: with maxStageCountPerGroup 10, index 9 gives 9%10+1 = 10, so the label is
		// FINAL; index 4 shows "5".
		if ((stageData.index % Common.maxStageCountPerGroup) + 1 == Common.maxStageCountPerGroup) {
			stageLabel.text = "FINAL";
		} else {
			stageLabel.text = (stageData.index + 1).ToString ();
		}

		// The current stage keeps the normal background even when it is not cleared.
		stageBG.spriteName = !isCleared && stageData.index != Common.mainUserInfo.currentStageIndex ? "StageIconBG_Gray" : "StageIconBG";

		// This only turns stars on and never off, so stars from an earlier call stay visible;
		// getStars must not exceed stars.Length.
		for (int i = 0; i < getStars; i++) {
			stars [i].SetActive (true);
		}

		currentBG.SetActive (isCurrentStage);

		if (isCurrentStage)
			stageLabel.color = NGUIMath.HexToColor (0x00FFFFFF);
		else
		{
			if (isCleared)
				stageLabel.color = Color.white;
			else
				stageLabel.color = NGUIMath.HexToColor (0x6F6F6FFF);
		}

		// The reward icon appears only for uncleared stages whose reward type is not Size. The
		// value text is cleared first, so the default branch shows no number.
		if (!isCleared && stageData.rewardType != PlayerPartsType.Size) {
			
			rewardIcon.transform.Find ("ItemIcon/Value").GetComponent<UILabel> ().text = string.Empty;
			switch (stageData.rewardType) {
			case PlayerPartsType.Dia:
				rewardIcon.transform.Find ("ItemIcon").GetComponent<UISprite> ().spriteName = "cash"; 
				rewardIcon.transform.Find ("ItemIcon/Value").GetComponent<UILabel> ().text = stageData.rewardValue.ToString ("#,##0");
				break;

			case PlayerPartsType.Gold:
				rewardIcon.transform.Find ("ItemIcon").GetComponent<UISprite> ().spriteName = "coin";
				rewardIcon.transform.Find ("ItemIcon/Value").GetComponent<UILabel> ().text = stageData.rewardValue.ToString ("#,##0");
				break;

			default:
				// For other reward types, the sprite name is the type name, an underscore, then
				// the value.
				rewardIcon.transform.Find ("ItemIcon").GetComponent<UISprite> ().spriteName = stageData.rewardType.ToString () + "_" + stageData.rewardValue;
				break;
			}
		} else {
			rewardIcon.SetActive (false);
		}
	}

	/// <summary>
	/// Reset leaves rewardIcon as it is.
	/// </summary>
	public void Reset()
	{
		if ((stageData.index % Common.maxStageCountPerGroup) + 1 == Common.maxStageCountPerGroup) {
			stageLabel.text = "FINAL";
		} else {
			stageLabel.text = (stageData.index + 1).ToString ();
		}

		bool isCleared = false;
		// A stage counts as cleared when the user has moved past it or has earned stars on it.
		if (Common.mainUserInfo.currentStageIndex > stageData.index || Common.mainUserInfo.stageStars [stageData.index] > 0)
			isCleared = true;

		stageBG.spriteName = !isCleared && stageData.index != Common.mainUserInfo.currentStageIndex ? "StageIconBG_Gray" : "StageIconBG";

		// Every star is switched off first, so lowering the star count hides the extra stars.
		for (int i = 0; i < stars.Length; i++)
			stars [i].SetActive (false);

		int getStars = Common.mainUserInfo.stageStars [stageData.index];
		for (int i = 0; i < getStars; i++) {
			stars [i].SetActive (true);
		}

		bool isCurrentStage = false;
		if (Common.mainUserInfo.currentStageIndex == stageData.index)
			isCurrentStage = true;
		
		currentBG.SetActive (isCurrentStage);

		if (isCurrentStage) {
			stageLabel.color = NGUIMath.HexToColor (0x00FFFFFF);
			stageBG.spriteName = "StageIconBG";
		} else {
			if (isCleared)
				stageLabel.color = Color.white;
			else
				stageLabel.color = NGUIMath.HexToColor (0x6F6F6FFF);
		}
	}

	public void OnClickedButton()
	{
		if(this.clickedCallFunction != null)
			this.clickedCallFunction (this.stageData);
	}
}
