/// <summary>
/// Where PlayerPanel shows its welcome bubble.
/// </summary>
public enum PlayerWelcomeBubbblePosition
{
    Top,
    Center,
    Bottom,
}
