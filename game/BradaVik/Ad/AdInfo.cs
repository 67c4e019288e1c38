/*
 * Holds the data for one ad slot. AdManager.ShowAd builds an AdInfo from request parameters and
 * stores it in AdManager.AdList, where its IsVisible flag is later read and set by reference id.
 */
namespace BradaVik.Ad
{
    public enum AdType
    {
        Any = 0,
        Portrait = 1,
        Landscape = 2,
        Square = 3,
        CornerPeel = 4,
    }

    /// <summary>
    /// Only the five constructor values are set up front: IsVisible starts false, AdType starts at
    /// Any and both rects start null.
    /// </summary>
    public class AdInfo
    {
        public AdInfo(string appId, string adUnitId, string moreInfo, int minImpressions, int maxImpressions)
        {
            AppId = appId;
            AdUnitId = adUnitId;
            MoreInfo = moreInfo;
            MinImpressions = minImpressions;
            MaxImpressions = maxImpressions;
        }

        public string AppId { get; set; }
        public string AdUnitId { get; set; }
        public string MoreInfo { get; set; }
        public int MinImpressions { get; set; }
        public int MaxImpressions { get; set; }
        public bool IsVisible { get; set; }
        public AdLocation Location { get; set; }
        public AdType AdType { get; set; }

        public AdRect ReservedRect { get; set; }

        public AdRect ActualRect { get; set; }
    }
}
