/// <summary>
/// Background tracks; SoundManager.PlayBGM records the one playing as currentBGM.
/// </summary>
public enum BGMSound
{
    INTRO,
}
