namespace ValviTix.Services
{
    /// <summary>
    /// Outcome of a Puzzle Bank service call. OK and Ok are other names of Success that callers
    /// read.
    /// </summary>
    public enum ServiceResponseStatus
    {
        Success,
        ErrorDuplicate,
        ErrorUnknown,
        ErrorUnauthorize,
        ErrorBadRequest,
        ErrorBadData,
        OK = Success,
        Ok = Success,
    }
}
