using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The player model in the shop: which part of each type it shows, its skin and hair colours, and
/// the ball.
/// </summary>
public class PlayerPartsController : MonoBehaviour
{
    public Transform ball;

    /// <summary>Indexed by PlayerPartsType, like UserInfo.equipItemIndexs.</summary>
    public int[] showPartsIndexs = new int[(int)PlayerPartsType.Max];
    public Color bodyColor = Color.white;
    public Color hairColor = Color.white;

    /// <summary>Shows the given equipment, dropping any preview.</summary>
    public void AllResetPlayerParts(ObscuredInt[] equipItemIndexs)
    {
        for (PlayerPartsType partsType = PlayerPartsType.Start + 1; partsType < PlayerPartsType.Max; partsType++)
        {
            if (partsType == PlayerPartsType.Body)
                ChangeBodyColorToIndex(equipItemIndexs[(int)partsType]);
            else if (partsType == PlayerPartsType.HairColor)
                ChangeHairColorToIndex(equipItemIndexs[(int)partsType]);
            else
                ChangeParts(partsType, equipItemIndexs[(int)partsType]);
        }
    }

    public void ChangeParts(PlayerPartsType partsType, int index)
    {
        showPartsIndexs[(int)partsType] = index;
    }

    public void ChangeBodyColorToIndex(int index)
    {
        ChangeParts(PlayerPartsType.Body, index);
        bodyColor = NGUIMath.HexToColor(Common.skinColors[index]);
    }

    public void ChangeHairColorToIndex(int index)
    {
        ChangeParts(PlayerPartsType.HairColor, index);
        hairColor = NGUIMath.HexToColor(Common.hairColors[index]);
    }

    /// <summary>Shows the given ball, facing front.</summary>
    public void ResetBallRotate(int ballIndex)
    {
        ChangeParts(PlayerPartsType.Ball, ballIndex);
        ball.rotation = Quaternion.identity;
    }
}
