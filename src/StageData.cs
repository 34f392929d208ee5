/*
 * Plain data for one stage: index, group, scene name, a parts reward, three score and gold fields,
 * experience and ball/time limits.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class StageData
{
	public ObscuredInt index;
	public ObscuredInt group;
	public ObscuredString mapSceneName;

	public PlayerPartsType rewardType;
	/// <summary>
	/// A plain int, unlike the obscured fields around it.
	/// </summary>
	public int rewardValue;

	public ObscuredInt score0;
	public ObscuredInt score1;
	public ObscuredInt score2;
	public ObscuredInt rewardGold0;
	public ObscuredInt rewardGold1;
	public ObscuredInt rewardGold2;
	public ObscuredInt rewardExp;
	public ObscuredInt limitBall;
	public ObscuredInt limitTime;
}
