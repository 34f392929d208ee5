using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>The mini game's settings; wind is in units, not the file's tenths.</summary>
public class SingleModeData
{
    public ObscuredInt index;
    public string stagePrefName;
    public ObscuredInt distStart;
    public ObscuredInt distEnd;
    public string mapSceneName;
    public ObscuredInt limitBullet;
    public ObscuredInt limitTime;
    public float windMin;
    public float windMax;
    public ObscuredInt limitStage;
}
