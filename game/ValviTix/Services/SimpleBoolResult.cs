namespace ValviTix.Services
{
    /// <summary>
    /// Response body for service calls whose only result is success or failure.
    /// </summary>
    public class SimpleBoolResult
    {
        public SimpleBoolResult()
        {
        }

        /// <summary>
        /// True if succeeded
        /// </summary>
        public bool Succeeded { get; set; }
    }
}
