/// <summary>
/// The stage mode goes by three names (the HUD, the result screen and the leaderboard each use
/// one), so they are one value. The online modes run from MultiTeam to MultiVsRival.
/// </summary>
public enum GamePlayMode
{
    Single_Stage,
    Single_Normal = Single_Stage,
    Job = Single_Stage,
    Single_Mini,
    MultiTeam,
    Multi_0,
    MultiVsRival,
}
