using System.IO.IsolatedStorage;

namespace BradaVik
{
    /// <summary>
    /// Default versions that do no file work.
    /// </summary>
    public class FileIO
    {
        /// <summary>
        /// Always returns an empty string instead of a path.
        /// </summary>
        public static string CreateFileForLiveTile(string fileName, byte[] data)
        {
            return string.Empty;
        }

        public static void WriteAllBytes(string path, byte[] data)
        {
          
        }
    }
}
