using System.Security.Cryptography;

namespace BradaVik
{
    /// <summary>
    /// Placeholder for random byte generation.
    /// </summary>
    public class Security
    {
        /// <summary>
        /// Leaves the buffer unchanged, so the caller's bytes are neither random nor cleared.
        /// </summary>
        public static void GetRNGCryptoBytes(byte[] data)
        {
            
        }
    }
}
