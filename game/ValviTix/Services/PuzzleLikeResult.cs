namespace ValviTix.Services
{
    /// <summary>
    /// Outcome of a like request. Per its comment, NewCount holds the total only on success, and
    /// ErrorCode describes a failure.
    /// </summary>
    public class PuzzleLikeResult
    {
        public PuzzleLikeResult()
        {
        }

        /// <summary>
        /// True if succeeded
        /// </summary>
        public bool Succeeded { get; set; }

        /// <summary>
        /// Failed error code
        /// </summary>
        public int ErrorCode { get; set; }

        /// <summary>
        /// Total Likes on success
        /// </summary>
        public int NewCount { get; set; }
    }

    /// <summary>
    /// Outcome of a download count increment. It carries no error code, only the success flag and
    /// the new total.
    /// </summary>
    public class IncrementDownloadCountResult
    {
        public IncrementDownloadCountResult()
        {
        }

        /// <summary>
        /// True if succeeded
        /// </summary>
        public bool Succeeded { get; set; }

        /// <summary>
        /// Total download countr
        /// </summary>
        public int NewCount { get; set; }
    }
}
