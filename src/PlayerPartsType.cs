/// <summary>
/// The player's parts in the order that UserInfo.equipItemIndexs and the shop's cameraPositions
/// use; the ball is 9. Gold, Dia and Size lie past Max: stage rewards that are no part, Size
/// meaning no reward.
/// </summary>
public enum PlayerPartsType
{
    Start,
    Hair,
    HairColor,
    Body,
    Glasses,
    Top,
    Bottom,
    Socks,
    Shoes,
    Ball,
    Max,
    Gold,
    Dia,
    Size,
}
