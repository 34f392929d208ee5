using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>exp is the total experience needed to reach the level.</summary>
public class LevelData
{
    public ObscuredInt level;
    public ObscuredInt exp;
}
