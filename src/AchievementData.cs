/// <summary>completeValue is what the achievement's rule must reach (see SocialManager).</summary>
public class AchievementData
{
    public int index;
    public string name;
    public SocialAchievementType type;
    public string socialId;
    public string iosCode;
    public string aosCode;
    public int completeValue;
}
