namespace ValviTix.Services
{
    /// <summary>
    /// Outcome of a Puzzle Bank service call.
    /// </summary>
    public enum ServiceResponseStatus
    {
        Success,
        ErrorDuplicate,
        ErrorUnknown,
        ErrorUnauthorize,
        ErrorBadRequest,
        ErrorBadData,
    }
}
