namespace ValviTix.Services
{
    /// <summary>
    /// PuzzleLikeResult.ErrorCode as the server sends it.
    /// </summary>
    public enum PuzzleLikeErrorCode
    {
        Ok = 0,
        ErrorAlreadyLiked = 1,
    }
}
