using System;

namespace UnityEngine.Cloud.Analytics
{
    /// <summary>
    /// Text that is not JSON, or that reads as null.
    /// </summary>
    public class InvalidJSONException : Exception
    {
        public InvalidJSONException()
        {
        }

        public InvalidJSONException(string message) : base(message)
        {
        }
    }
}
