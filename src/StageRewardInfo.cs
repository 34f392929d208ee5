/// <summary>The part (or Gold / Dia) that clearing a stage gives, and its item index or amount.</summary>
public class StageRewardInfo
{
    public int stageIndex;
    public PlayerPartsType partsType;
    public int value;
}
