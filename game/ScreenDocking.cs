/// <summary>
/// The screen point that FollowCamera docks its object to.
/// </summary>
public enum ScreenDocking
{
    TopLeft,
    TopCenter,
    TopRight,
    MiddleLeft,
    MiddleCenter,
    MiddleRight,
    BottomLeft,
    BottomCenter,
    BottomRight,
}
