/// <summary>Each name is a column of the string tables.</summary>
public enum LanguageType
{
    English,
    Korean,
}
