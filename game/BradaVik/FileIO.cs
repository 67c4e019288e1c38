using System.IO;
using System.IO.IsolatedStorage;

namespace BradaVik
{
    /// <summary>
    /// Files in the app's own storage (its data folder); relative paths are taken from there.
    /// </summary>
    public class FileIO
    {
        static string FullPath(string path)
        {
            return Path.Combine(UnityEngine.Application.persistentDataPath, path);
        }

        /// <summary>
        /// Saves a tile image where live tiles read their images (Shared/ShellContent) and returns
        /// its path.
        /// </summary>
        public static string CreateFileForLiveTile(string fileName, byte[] data)
        {
            string path = Path.Combine("Shared", "ShellContent", fileName);
            WriteAllBytes(path, data);
            return FullPath(path);
        }

        public static void WriteAllBytes(string path, byte[] data)
        {
            string full = FullPath(path);
            Directory.CreateDirectory(Path.GetDirectoryName(full));
            File.WriteAllBytes(full, data);
        }
    }
}
