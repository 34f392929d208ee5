/// <summary>Index of the two players in the multi game's arrays.</summary>
public enum PlayerDef
{
    Main,
    Rival,
}
