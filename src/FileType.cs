/// <summary>
/// The resource kind that Common.ResourceLoad names when it logs a missing resource.
/// </summary>
public enum FileType
{
    json,
    prefab,
}
