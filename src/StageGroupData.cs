public class StageGroupData
{
    public int index;
    public string groupName;
    public int clearStarCount;
    public string flagName;
}
