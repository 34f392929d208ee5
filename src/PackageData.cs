/*
 * A bundle sold in the shop: the gold, cash and part amounts it grants, its price, store item id
 * and purchase count. The numbers are AntiCheat ObscuredInt values.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class PackageData
{
    public ObscuredInt index;
    public ObscuredInt goldvalue;
    public ObscuredInt cashvalue;
    public ObscuredInt glassesvalue;
    public ObscuredInt topvalue;
    public ObscuredInt bottomvalue;
    public ObscuredInt socksvalue;
    public ObscuredInt shoesvalue;
    public ObscuredInt ballvalue;
    public ObscuredInt price;
    public string localPrice;
    public bool isShow;
    public string itemId;
    public int purchasePossibleCount;
    public bool isNonConsume;
}
