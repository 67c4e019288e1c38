/// <summary>
/// Layout of a screen with or without an ad banner (AdAwaredLayout.mode).
/// </summary>
public enum AdAwaredLayoutMode
{
    Normal,
}
