/// <summary>The lobby menus that a game can send the player back to.</summary>
public enum MainMenu
{
    NONE,
    MULTI,
    SHOP,
}
