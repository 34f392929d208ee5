/*
 * Links game data to mobile achievements and leaderboards through the UM_GameServiceManager /
 * UltimateMobileSettings plugin. Instance creates a persistent object on first use. Initialize
 * must be called before anything else reads socialAchievementDatas. It rebuilds the plugin's
 * achievement and leaderboard lists from GameDataBase and remembers the first two leaderboard
 * names. The achievements-loaded event, subscribed in Awake, marks already-unlocked achievements
 * once. The update methods then compare the user's progress with each threshold and unlock or
 * submit scores, but only while connected.
 */
using UnityEngine;
using System.Collections.Generic;

public class SocialManager : MonoBehaviour {

	private static SocialManager _instance;
	/// <summary>
	/// The object is created lazily and kept across scene loads. It is not checked against an
	/// instance that already exists in a scene.
	/// </summary>
	public static SocialManager Instance
	{
		get
		{
			if(null == _instance)
			{
				GameObject container = new GameObject ("SocialManager");
				_instance = container.AddComponent<SocialManager> ();
				DontDestroyOnLoad (container);
			}
			
			return _instance;
		}
	}

	public class SocialAchievementData
	{
		/// <summary>
		/// Size works as an "unset" or "all types" value here and in UpdateAchievementDatas.
		/// </summary>
		public SocialAchievementType achievementType = SocialAchievementType.Size;
		public string achievementId;
		public string iOSId;
		public string androidId;
		public int completeValue;
		public bool isComplete = false;

		public SocialAchievementData(SocialAchievementType achievementType, string achievementId, string iOSId, string androidId, int completeValue)
		{
			this.achievementType = achievementType;
			this.achievementId = achievementId;
			this.iOSId = iOSId;
			this.androidId = androidId;
			this.completeValue = completeValue;
		}

		/// <summary>
		/// isComplete latches. Once set here or by the loaded-info sync, the achievement is never
		/// checked or unlocked again. A type with no case leaves syncSocial false, so it never
		/// unlocks.
		/// </summary>
		public void UpdateDataValue(UserInfo userInfo)
		{
			if(isComplete)
			{
				return;
			}

			bool syncSocial = false;
			switch(achievementType)
			{
				case SocialAchievementType.StageStar :
					// Stars are read from Common.mainUserInfo, not the userInfo argument, and
					// non-positive entries are skipped. Stars [3, -1, 2] add up to 5.
					int calculatedValue = 0;
					for(int i=0; i<Common.mainUserInfo.stageStars.Length; i++)
					{
						if(0 < Common.mainUserInfo.stageStars[i])
						{
							calculatedValue +=  Common.mainUserInfo.stageStars[i];
						}
					}

					if(calculatedValue >= completeValue)
					{
						syncSocial = true;
					}
					break;

				case SocialAchievementType.StageClear :
					if(userInfo.currentStageIndex >= completeValue)
					{
						syncSocial = true;
					}
					break;

				case SocialAchievementType.EasyMultiWin :
					if(userInfo.multiEasyWinCount >= completeValue)
					{
						syncSocial = true;
					}
					break;

				case SocialAchievementType.NormalMultiWin :
					if(userInfo.multiNormalWinCount >= completeValue)
					{
						syncSocial = true;
					}
					break;

				case SocialAchievementType.HardMultiWin :
					if(userInfo.multiHardWinCount >= completeValue)
					{
						syncSocial = true;
					}
					break;

				case SocialAchievementType.CrazyMultiWin :
					if(userInfo.multiCrazyWinCount >= completeValue)
					{
						syncSocial = true;
					}
					break;

				case SocialAchievementType.HellMultiWin :
					if(userInfo.multiHellWinCount >= completeValue)
					{
						syncSocial = true;
					}
					break;

				case SocialAchievementType.FirstScore :
					if(true == userInfo.achievementFirstScore)
					{
						syncSocial = true;
					}
					break;

				case SocialAchievementType.FirstMiss :
					if(true == userInfo.achievementFirstMiss)
					{
						syncSocial = true;
					}
					break;
			}

			if(syncSocial)
			{
				isComplete = true;
				UM_GameServiceManager.Instance.UnlockAchievement(this.achievementId);
			}
		}
	}

	private Dictionary<string, SocialAchievementData> socialAchievementDatas;
	private string LEADERBOARD_NAME_1 = string.Empty;
	private string LEADERBOARD_NAME_2 = string.Empty;

	public bool isAchievemnetSync = false;

	void Awake()
	{
		UM_GameServiceManager.ActionAchievementsInfoLoaded += ActionLoadAchievementsInfo;
	}

	/// <summary>
	/// Both plugin lists are cleared and then refilled, so calling this again replaces rather than
	/// duplicates the entries. The dictionary is keyed by achievement name, and Dictionary.Add
	/// throws if two achievements share a name.
	/// </summary>
	public void Initialize()
	{
		#region Achievement
		UltimateMobileSettings.Instance.Achievements.Clear();
		socialAchievementDatas = new Dictionary<string, SocialAchievementData>();
		foreach(AchievementData achievementdata in GameDataBase.GetInstance().achievementDatase)
		{
			socialAchievementDatas.Add(achievementdata.name, new SocialAchievementData(achievementdata.type, achievementdata.socialId, achievementdata.iosCode, achievementdata.aosCode, achievementdata.completeValue));
		}

		foreach(SocialAchievementData socialData in socialAchievementDatas.Values)
		{
			UM_Achievement achievement = new UM_Achievement();
			achievement.id = socialData.achievementId;
			achievement.IOSId = socialData.iOSId;
			achievement.AndroidId = socialData.androidId;
			UltimateMobileSettings.Instance.AddAchievement(achievement);
		}
		#endregion

		#region Leaderboard
		UltimateMobileSettings.Instance.Leaderboards.Clear();
		int loopCount = 0;
		foreach(LeaderboardData leaderboardData in GameDataBase.GetInstance().leaderboardDatase)
		{
			UM_Leaderboard leaderboard = new UM_Leaderboard();
			leaderboard.id = leaderboardData.name;
			leaderboard.IOSId = leaderboardData.iosCode;
			leaderboard.AndroidId = leaderboardData.aosCode;
			UltimateMobileSettings.Instance.AddLeaderboard(leaderboard);
			// Only the first two leaderboards in data order get a stored name. UpdateLeaderBoard
			// uses the first for star totals and the second for multiplayer wins. Any further
			// leaderboards are registered but never receive scores.
			if(0 == loopCount)
			{
				LEADERBOARD_NAME_1 = leaderboardData.name;
			}
			else if(1 == loopCount)
			{
				LEADERBOARD_NAME_2 = leaderboardData.name;
			}
			loopCount++;
		}
		#endregion
	}
	
	/// <summary>
	/// This runs only once per session, on the first successful load. It marks an achievement
	/// complete when its progress in steps equals exactly 1, so that later updates don't unlock it
	/// again.
	/// </summary>
	private void ActionLoadAchievementsInfo(UM_Result result) {
		if(result.IsSucceeded)
		{
			if(!isAchievemnetSync)
			{
				foreach(SocialAchievementData socialData in socialAchievementDatas.Values)
				{
					socialData.isComplete = UM_GameServiceManager.Instance.GetAchievementProgressInSteps(socialData.achievementId) == 1;
				}
				isAchievemnetSync = true;
			}
		}
	}

	/// <summary>
	/// The default Size checks every achievement. Any other type checks only achievements of that
	/// type. Nothing happens without a connection or a current user.
	/// </summary>
	public void UpdateAchievementDatas(SocialAchievementType socialAchievementType = SocialAchievementType.Size)
	{
		if(UM_ConnectionState.CONNECTED != UM_GameServiceManager.Instance.ConnectionSate)
		{
			return;
		}
		UserInfo userInfo = Common.mainUserInfo;
		if(null == userInfo)
		{
			return;
		}
		
		if(SocialAchievementType.Size == socialAchievementType)
		{
			foreach(SocialAchievementData data in socialAchievementDatas.Values)
			{
				data.UpdateDataValue(userInfo);
			}
		}
		else
		{
			foreach(SocialAchievementData data in socialAchievementDatas.Values)
			{
				if(data.achievementType == socialAchievementType)
				{
					data.UpdateDataValue(userInfo);
				}
			}
		}
	}

	/// <summary>
	/// Job submits the sum of positive stage stars to the first leaderboard. Multi_0 submits total
	/// wins across all five multiplayer difficulties to the second. For example, 2+0+1+0+0 wins
	/// submits 3. Other modes submit nothing.
	/// </summary>
	public void UpdateLeaderBoard(GamePlayMode gamePlayMode)
	{
		if(UM_ConnectionState.CONNECTED != UM_GameServiceManager.Instance.ConnectionSate)
		{
			return;
		}

		if(gamePlayMode == GamePlayMode.Job)
		{
			int totalStageStarCount = 0;
			for(int i=0; i<Common.mainUserInfo.stageStars.Length; i++)
			{
				if(0 < Common.mainUserInfo.stageStars[i])
				{
					totalStageStarCount += Common.mainUserInfo.stageStars[i];
				}
			}
			
			UM_GameServiceManager.Instance.SubmitScore(LEADERBOARD_NAME_1, totalStageStarCount);
		}
		else if(gamePlayMode == GamePlayMode.Multi_0)
		{
			int totalWinCount = 0;
			totalWinCount += Common.mainUserInfo.multiEasyWinCount;
			totalWinCount += Common.mainUserInfo.multiNormalWinCount;
			totalWinCount += Common.mainUserInfo.multiHardWinCount;
			totalWinCount += Common.mainUserInfo.multiCrazyWinCount;
			totalWinCount += Common.mainUserInfo.multiHellWinCount;
			
			UM_GameServiceManager.Instance.SubmitScore(LEADERBOARD_NAME_2, totalWinCount);
		}
	}
}
