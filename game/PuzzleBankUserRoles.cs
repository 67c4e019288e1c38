/// <summary>
/// The player's role on the Puzzle Bank server; stored as an int, Guest being 0.
/// </summary>
public enum PuzzleBankUserRoles
{
    Guest = 0,
    RegisteredUser,
    Moderator,
    MVP,
    PowerUser,
    VIP,
    Administrator,
}
