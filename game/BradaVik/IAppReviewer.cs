/*
 * Review contract that Utility.ReviewApp checks and calls when a reviewer is assigned.
 */
namespace BradaVik
{
    public interface IAppReviewer
    {
        bool IsAppReviewed { get; set; }
        bool ReviewApp(string appGuid, bool skipIfReview);
    }
}
