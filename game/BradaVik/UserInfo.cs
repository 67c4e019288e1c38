namespace BradaVik
{
    /// <summary>
    /// The signed-in user that IPlatformHelper.GetUserInfo reports.
    /// </summary>
    public class UserInfo
    {
    }
}
