using System;
using System.Text;
using UnityEngine;

namespace FacebookCross.Facebook
{
    /// <summary>
    /// Passed to a callback. On success, either bytes (a base64 payload) or stringResult (any other
    /// text) is filled. On error, error holds the message.
    /// </summary>
    public class RequestResult
    {
        public enum RequestCompleteStatus
        {
            Success = 0,
            Error
        }

        internal string stringResult = string.Empty;
        internal string error = string.Empty;
        internal byte[] bytes;
        internal RequestCompleteStatus requestStatus;

        /// <summary>
        /// Return Unity Texture2D
        /// </summary>
        public Texture2D Texture
        {
            get
            {
                // The 1x1 size is a placeholder that LoadImage replaces with the image's own size.
                // Each read builds a new texture.
                var texture = new Texture2D(1, 1);
                texture.LoadImage(bytes);
                return texture;
            }
        }

        /// <summary>
        /// Return raw bytes
        /// </summary>
        public byte[] Bytes
        {
            get
            {
                return bytes;
            }
        }

        /// <summary>
        /// Return Error as UTF8 String. (if Request Fail)
        /// </summary>
        public string Error
        {
            get
            {
                return error;
            }
        }

        /// <summary>
        /// Return specific Request Result as UTF8 String. Best to use, if all things good.
        /// </summary>
        public string Text
        {
            get
            {
                // stringResult is set only when the payload was not base64. Otherwise the text is
                // the UTF-8 reading of the bytes; an error result has neither and reads as empty.
                if (!string.IsNullOrEmpty(stringResult) || bytes == null)
                    return stringResult;

                return Encoding.UTF8.GetString(bytes, 0, bytes.Length);
            }
        }

        /// <summary>
        /// Returns RequestStatus code. "Success" or "Error"
        /// </summary>
        public RequestCompleteStatus RequestStatus
        {
            get
            {
                return requestStatus;
            }
        }
    }
}
