/// <summary>
/// A leaderboard's index and name, with its iosCode and aosCode.
/// </summary>
public class LeaderboardData
{
    public int index;
    public string name;
    public string iosCode;
    public string aosCode;
}
