/*
 * Pairs a RewardType with an integer value stored as ObscuredInt.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class DailyRewardItemData
{
	public RewardType itemType;
	public ObscuredInt value;
}
