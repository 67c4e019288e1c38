using System.Security.Cryptography;

namespace BradaVik
{
    /// <summary>
    /// Cryptographic random bytes.
    /// </summary>
    public class Security
    {
        /// <summary>
        /// Fills the whole buffer with cryptographic random bytes.
        /// </summary>
        public static void GetRNGCryptoBytes(byte[] data)
        {
            RandomNumberGenerator.Fill(data);
        }
    }
}
