namespace BradaVik
{
    /// <summary>
    /// Sharing calls that do nothing and report no outcome to the caller.
    /// </summary>
    public class Social
    {
        public static void Tweet(string title, string url, string message)
        {
        }
 
        public static void ShareToFacebook(string title, string url, string message)
        {
        }

        public static void ShareImage(string saveToFileName, byte[] imageData)
        {
            
        }

        public static void ShareImage(string filePath)
        {
        }
    }
}
