/*
 * A shop charge entry for gold or Dia, with its value, bonus, price and store item id.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class ShopData
{
    public enum ChargeType
    {
        Gold,
        Dia,
    }

    public ObscuredInt index;
    public ChargeType type;
    public ObscuredInt value;
    public ObscuredInt bonus;
    public ObscuredInt price;
    public string localPrice;
    public bool isShow;
    public string itemId;
}
