/// <summary>Size stands for every type.</summary>
public enum SocialAchievementType
{
    StageStar,
    StageClear,
    EasyMultiWin,
    NormalMultiWin,
    HardMultiWin,
    CrazyMultiWin,
    HellMultiWin,
    FirstScore,
    FirstMiss,
    Size,
}
