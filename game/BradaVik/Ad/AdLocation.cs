namespace BradaVik.Ad
{
    /// <summary>
    /// Where a banner ad sits on the screen (AdInfo.Location).
    /// </summary>
    public class AdLocation
    {
    }
}
