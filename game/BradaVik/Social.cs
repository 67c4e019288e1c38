namespace BradaVik
{
    /// <summary>
    /// Hands what is shared to the phone's share tasks.
    /// </summary>
    public class Social
    {
        public static void Tweet(string title, string url, string message)
        {
            PhoneHost.ShareTasks.Share("tweet", title, url, message);
        }
 
        public static void ShareToFacebook(string title, string url, string message)
        {
            PhoneHost.ShareTasks.Share("facebook", title, url, message);
        }

        /// <summary>
        /// Saves the image through FileIO first, then shares the saved file.
        /// </summary>
        public static void ShareImage(string saveToFileName, byte[] imageData)
        {
            FileIO.WriteAllBytes(saveToFileName, imageData);
            ShareImage(System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, saveToFileName));
        }

        public static void ShareImage(string filePath)
        {
            PhoneHost.ShareTasks.Share("image", filePath);
        }
    }
}
