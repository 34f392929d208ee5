using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>A part in the shop. A price of 0 in a currency means it is not sold for it.</summary>
public class ItemData
{
    public ObscuredInt index;
    public string name;
    public ObscuredInt gold;
    public ObscuredInt dia;
    public ObscuredInt limitLevel;
    public ObscuredInt power;
    public ObscuredInt curved;
    public ObscuredInt accuracy;
    public bool isPackage;
}
