/*
 * Handles one part type's item buttons. Initialize stores the items and both callbacks, shows one
 * button per item and selects the equipped one. Each selection moves the Selected mark, reports
 * the index, fills in the buy button and redraws the ability graph. Confirming equips an owned
 * part or passes the index to the buy callback. Reset and OnSelectedConfirm read selectedButton,
 * so a selection must already have been made.
 */
using UnityEngine;

/// <summary>
/// The shop's part picker, beside ColorSelectController: each button is named after its item
/// index. Selecting previews the part and its abilities; confirming equips an owned part, else
/// hands it to the buy callback.
/// </summary>
public class ItemSelectController : MonoBehaviour
{
    public ShopMenuController shotMenuRoot;
    public GameObject buyButton;
    public GameObject[] itemButtons;

    PlayerPartsType partsType;
    ItemData[] itemDatas;
    GameObject selectedButton;

    System.Action<int, PlayerPartsType> _onBuyItemFunc;
    System.Action<PlayerPartsType, int> _onSelectedItemFunc;

    public void Initialize(PlayerPartsType partsType, ItemData[] itemDatas, int equipIndex, System.Action<int, PlayerPartsType> onBuyItemFunc, System.Action<PlayerPartsType, int> onSelectedItemFunc)
    {
        this.partsType = partsType;
        this.itemDatas = itemDatas;
        this._onBuyItemFunc = onBuyItemFunc;
        this._onSelectedItemFunc = onSelectedItemFunc;

        for (int i = 0; i < itemButtons.Length; ++i)
        {
            // Buttons past the number of items are hidden. The equipped item is selected only when
            // equipIndex is below itemButtons.Length.
            itemButtons[i].SetActive(i < itemDatas.Length);
            itemButtons[i].transform.Find("Selected").gameObject.SetActive(false);

            if (equipIndex == i)
            {
                OnSelectedItem(itemButtons[i]);
            }
        }
    }

    /// <summary>
    /// Selects the current button again, so the price and buy button reflect ownership and
    /// equipment as they are now.
    /// </summary>
    public void Reset()
    {
        OnSelectedItem(selectedButton);
    }

    public void OnSelectedItem(GameObject selectedButton)
    {
        // The button's name must be a plain integer that indexes itemDatas; any other name throws
        // here.
        int selectedIndex = int.Parse(selectedButton.name);
        ItemData itemData = itemDatas[selectedIndex];

        if (null != this.selectedButton)
        {
            this.selectedButton.transform.Find("Selected").gameObject.SetActive(false);
        }

        this.selectedButton = selectedButton;
        selectedButton.transform.Find("Selected").gameObject.SetActive(true);

        this._onSelectedItemFunc.Invoke(partsType, selectedIndex);

        // An owned part shows no price; a part is sold for gems when it has a gem price.
        bool isHave = Common.mainUserInfo.IsHaveParts(partsType, selectedIndex);
        bool isDia = 0 != (int)itemData.dia;
        buyButton.transform.Find("CountLabel").GetComponent<UILabel>().text = isHave ? string.Empty : (isDia ? itemData.dia : itemData.gold).ToString("#,##0");
        buyButton.transform.Find("CountLabel/Dia").gameObject.SetActive(!isHave && isDia);
        buyButton.transform.Find("CountLabel/Coin").gameObject.SetActive(!isHave && !isDia);
        // The buy button is turned off while the selected part is the equipped one.
        buyButton.GetComponent<UIButton>().enabled = Common.mainUserInfo.GetEquipPartsIndex(partsType) != selectedIndex;

        if (null != shotMenuRoot)
        {
            // Each graph value is the player's ability minus the equipped part's stat plus the
            // selected part's stat. For example, power 50, equipped part power 10 and selected
            // part power 15 give 55.
            ItemData equipData = itemDatas[Common.mainUserInfo.GetEquipPartsIndex(partsType)];
            shotMenuRoot.abilityGraph.SetBackLine(
                Common.mainUserInfo.powerAbility - equipData.power + itemData.power,
                Common.mainUserInfo.curvedAbility - equipData.curved + itemData.curved,
                Common.mainUserInfo.accuracyAbility - equipData.accuracy + itemData.accuracy);
        }
    }

    public void OnSelectedConfirm()
    {
        int selectedIndex = int.Parse(selectedButton.name);

        if (Common.mainUserInfo.IsHaveParts(partsType, selectedIndex))
        {
            Common.mainUserInfo.EquipPartsToPlayer(partsType, selectedIndex);
            // Equipping changes what the selection shows, so the same button is selected again to
            // refresh the label, icons and button.
            Reset();
            return;
        }

        this._onBuyItemFunc.Invoke(selectedIndex, this.partsType);
    }
}
