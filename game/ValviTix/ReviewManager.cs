namespace ValviTix
{
    using System;
    using UnityEngine;

    /// <summary>
    /// Asks for and records reviews of the app through BradaVik.Utility.ReviewApp and its
    /// IAppReviewer, rewarding a review at most maxReviews times.
    /// </summary>
    public static class ReviewManager
    {
        public enum CommonEvents
        {
            SessionEnd,
        }

        const string EventCountKeyPrefix = "ReviewManager.EventCount.";
        const string RewardedReviewsKey = "ReviewManager.RewardedReviews";

        public static int GetEventOccuranceCount(CommonEvents commonEvent)
        {
            return PlayerPrefs.GetInt(EventCountKeyPrefix + commonEvent, 0);
        }

        /// <summary>
        /// Asks whether to review now; a Yes reviews the app. The callback runs once the box is closed.
        /// </summary>
        public static void AskForReview(Action completed)
        {
            MessageBoxManager.ShowMessageBox("Enjoying the game?", "Please take a moment to review it.", string.Empty, string.Empty,
                CFHMessageBoxButtons.YesNo, (button, result) =>
                {
                    if (result == CFHMessageBoxResult.Yes)
                    {
                        ReviewApp();
                    }
                    if (completed != null)
                    {
                        completed();
                    }
                });
        }

        /// <summary>
        /// Reviews the app; the callback gets whether the review was made.
        /// </summary>
        public static void ReviewApp(Action<bool> completed = null)
        {
            bool reviewed = BradaVik.Utility.ReviewApp(ValviTixApplicationSettings.SharedInstance.ValviTixAppId, false);
            if (completed != null)
            {
                completed(reviewed);
            }
        }

        /// <summary>
        /// Reviews the app and credits amount of currency for it, while fewer than maxReviews
        /// reviews have been rewarded.
        /// </summary>
        public static void ReviewAppAndReward(string currency, int amount, int maxReviews)
        {
            int rewarded = PlayerPrefs.GetInt(RewardedReviewsKey, 0);
            ReviewApp(reviewed =>
            {
                if (reviewed && rewarded < maxReviews)
                {
                    IAPManager.SharedInstance.CreditBalance(currency, amount);
                    PlayerPrefs.SetInt(RewardedReviewsKey, rewarded + 1);
                    PlayerPrefs.Save();
                    MessageBoxManager.ShowMessageBox("Thank you!", "You have received " + amount + " " + currency + ".", string.Empty, string.Empty, CFHMessageBoxButtons.Close);
                }
            });
        }
    }
}
