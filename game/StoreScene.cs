/*
 * Routes taps on store buttons by the IAPButton attached to each one. The "watchad" product shows
 * a closable notice. Review buttons go to ValviTix.ReviewManager, with or without a reward. Every
 * other product goes to IAPManager for purchase. A shared isWatchAddButtonClicked flag blocks
 * repeat ad taps and is cleared when the notice closes or when VideoAdHandler ends. VideoAdHandler
 * polls the ad state each frame, credits the incentive through Unibiller if an ad ran, then
 * restores the button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StoreScene : SceneBase {

    /// <summary>
    /// Acts as a one-shot trigger: when it is true, the next update resets it and calls
    /// Unibiller.clearTransactions.
    /// </summary>
    public bool clearLocalTransaction = false;

    private bool isWatchAddButtonClicked = false;

    protected override void OnAwakeOverride() {

        // Only logs the missing manager; the base awake still runs afterwards.
        if (IAPManager.SharedInstance == null)
        {
            Debug.LogError("IAPManger doesn't exists");
        }

        base.OnAwakeOverride();
    }

    protected override void OnUpdateOverride()
    {
        base.OnUpdateOverride();

        if ( clearLocalTransaction )
        {
            // Reset before clearing so the clear runs once each time the flag is set.
            clearLocalTransaction = false;
            Unibiller.clearTransactions();
        }
    }

    private void IAPButtonClicked( GUIButton button )
    {
        // Buttons without an IAPButton component are ignored entirely.
        IAPButton iapButton = button.GetComponent<IAPButton>();

        if ( iapButton != null )
        {
            if ( iapButton.productId == "watchad" )
            {
                // Guards against repeat taps until the box is closed.
                if ( ! isWatchAddButtonClicked )
                {
                    isWatchAddButtonClicked = true;

                    // Dims the button to 0.3 alpha over half a second; the close callback below
                    // clears the flag and fades it back to full alpha.
                    iTween.FadeTo( button.gameObject, 0.3f, 0.5f );

                    MessageBoxManager.ShowMessageBox("No ad available.",
                           "Sorry, video ad is not available at the moment.", string.Empty, string.Empty, CFHMessageBoxButtons.Close,
                           (b, r) => { isWatchAddButtonClicked = false; iTween.FadeTo( button.gameObject, 1.0f, 0.5f ); });
                }
            }
            else if ( iapButton.isReviewAppButton )
            {
                // actually all reviewing app handled in ReviewManager

                if ( !string.IsNullOrEmpty(iapButton.reviewRewardCurrency) && iapButton.reviewRewardAmount != 0 )
                {
                    // A reward is passed only when both a currency name and a non-zero amount are
                    // set; otherwise the plain review call runs.
                    ValviTix.ReviewManager.ReviewAppAndReward( iapButton.reviewRewardCurrency, iapButton.reviewRewardAmount, iapButton.maxReviews);
                }
                else
                {
                    ValviTix.ReviewManager.ReviewApp();
                }
            }
            else
            {
                IAPManager.SharedInstance.Purchase( iapButton.productId );
            }
        }
    }

    private IEnumerator VideoAdHandler( float timeOut, GameObject button, string incentiveName, string incentiveDisplayString, int incentiveAmount )
    {
        float deltaTime = 0.0f;
        bool isAdPlayed = false;
        bool done = false;

        // Each pass waits for the end of a frame, so the state is checked once per frame.
        while ( ! done )
        {
            yield return new WaitForEndOfFrame();

            switch ( BradaVik.Ad.AdManager.VideoAdvertisingState )
            {
                case BradaVik.Ad.AdvertisingState.Idle:
                {
                    // Idle ends the wait only after a waiting or showing state was seen, so idle
                    // before the ad starts keeps polling.
                    if ( isAdPlayed ) done = true;
                    break;
                }
                case BradaVik.Ad.AdvertisingState.Unavailable:
                {
                    done = true;
                    isAdPlayed = false;
                    break;
                }
                case BradaVik.Ad.AdvertisingState.WaitingForAd:
                case BradaVik.Ad.AdvertisingState.ShowingAd:
                {
                    // Waiting also counts as played, so an ad that is requested and then returns
                    // to idle still earns the reward.
                    isAdPlayed = true;
                    break;
                }
            }

            deltaTime += Time.deltaTime;
            // Example with timeOut 30: if no waiting or showing state appears within 5 seconds,
            // the loop stops unrewarded; once one is seen, it may run until 30 seconds pass.
            if ( deltaTime > 5.0f && isAdPlayed == false )
            {
                done = true;
            }
            else if ( deltaTime > timeOut )
            {
                done = true;
            }
        }

        if ( isAdPlayed )
        {
            Unibiller.CreditBalance( incentiveName, incentiveAmount );
            MessageBoxManager.ShowMessageBox("Congratulations!",
                                                     string.Format("You've just earned {0} {1}.", incentiveAmount, incentiveDisplayString ),
                                                     "Thanks and enjoy!", string.Empty, CFHMessageBoxButtons.Close);
        }
        else
        {
            MessageBoxManager.ShowMessageBox("Oops", "Sorry, no ad available.", "Please try again later.", string.Empty, CFHMessageBoxButtons.Close);
        }

        // Done on both paths so the button is usable again whether or not the reward was paid.
        isWatchAddButtonClicked = false;
        iTween.FadeTo( button, 1.0f, 0.5f );
    }
}
