/*
 * Covers the store's currencies. Session tests read printed output, where purchases go unpaid.
 * InProcess tests set Unibiller.ApprovePurchasesForTest, credit balances or call HintManager
 * directly, then read Host.MessageBoxOpen for the box now showing. The hint-coin count shows as
 * the text at @240,695 and the star count at @240,658.
 */
using UnityEngine;
using Xunit;

/// <summary>Store and coins: purchases through the billing stand-in, balances, hints, rewards.</summary>
public class StoreTests
{
    [Fact]
    public void APurchaseIsAnsweredUnpaidAndThePlayerIsToldItFailed()
    {
        using (var s = new Session())
        {
            var output = s.Run("tap Store", "tap SmallHints", "wait 1", "show");
            Assert.Contains("[billing] hints.small: not paid", output);
            Assert.Contains("message box: Thanks you... | ...for trying to buy '10 hint coins' / Transaction did not complete.", Session.After(output, "show"));
            // The hint balance stays 0 after the unpaid purchase.
            Assert.Contains("Text \"0\" @240,695", Session.After(output, "show"));
        }
    }

    [Fact]
    public void AnApprovedPurchaseCreditsItsCurrencyAndANonConsumableIsSoldOnce()
    {
        using (var g = new InProcess())
        {
            g.Run("tap Store");
            g.Run("wait 1.5");
            // This is a static flag, reset in finally so a failing assert cannot leave later tests
            // approving purchases.
            Unibiller.ApprovePurchasesForTest = true;
            try
            {
                g.Run("tap LargeHints");
                g.Run("wait 1.5");
                Assert.StartsWith("Thank you!!! | You've purchased / \"50 hint coins\"", Host.MessageBoxOpen());
                Assert.Contains("Text \"50\" @240,695", g.Run("show"));
                g.Run("tap Close");
                g.Run("wait 1");
                g.Run("tap NoAds");
                // Buying NoAds turns ads off at once, before any wait, in both the settings and
                // the ad library; a second purchase of it is refused as already bought.
                Assert.False(SettingsManager.IsAdsEnabled);
                Assert.False(BradaVik.Ad.AdManager.IsEnabled);
                g.Run("wait 1");
                g.Run("tap Close");
                g.Run("wait 1");
                g.Run("tap NoAds");
                g.Run("wait 1");
                Assert.StartsWith("Already purchased this item", Host.MessageBoxOpen());
            }
            finally
            {
                Unibiller.ApprovePurchasesForTest = false;
            }
        }
    }

    [Fact]
    public void BalancesFollowTheirCurrency()
    {
        using (var g = new InProcess())
        {
            g.Run("tap Store");
            g.Run("wait 1.5");
            Unibiller.CreditBalance(IAPManager.CurrencyNames.Star, 7);
            g.Run("wait 1.5");
            Assert.Contains("Text \"7\" @240,658", g.Run("show"));
        }
    }

    [Fact]
    public void AHintIsBoughtWithHintCoinsOnlyWhenThereAreEnough()
    {
        using (var g = new InProcess())
        {
            BuyHintResult? result = null;
            // One lambda serves both callbacks and is read right after the call, so the answer
            // arrives synchronously; with 5 coins, a 3-coin hint leaves 2.
            HintManager.SharedInstance.BuyHint(3, r => result = r, r => result = r);
            Assert.Equal(BuyHintResult.ErrorNotEnoughCredit, result);
            Unibiller.CreditBalance(HintManager.HintCurrencyName, 5);
            HintManager.SharedInstance.BuyHint(3, r => result = r, r => result = r);
            Assert.Equal(BuyHintResult.Success, result);
            Assert.Equal(2m, Unibiller.GetCurrencyBalance(HintManager.HintCurrencyName));

            // The popup offers the small hint pack as a button under its title.
            BuyHintPopup.ShowMessageBox("Need a hint?", "Get more hint coins", "", "", CFHMessageBoxButtons.Close, null);
            g.Run("wait 1");
            var shown = g.Run("show");
            Assert.Contains("Title \"Need a hint?\"", shown);
            Assert.Contains("SmallHints [10 hint coins]", shown);
        }
    }

    [Fact]
    public void TheDailyRewardIsOfferedOnceItsIntervalHasPassedAndClaimCreditsIt()
    {
        using (var g = new InProcess())
        {
            g.Run("tap Store");
            g.Run("wait 2");
            Assert.Null(Host.MessageBoxOpen());
            // Nothing is offered until the UI's Test flag is set; claiming credits 10 hint coins
            // and closes the box.
            Object.FindObjectOfType<DailyRewardUI>().Test = true;
            g.Run("wait 2");
            Assert.StartsWith("Daily Reward | You earned 10 Hint coins! | [claim] [no thanks]", Host.MessageBoxOpen());
            g.Run("tap claim");
            Assert.Equal(10m, Unibiller.GetCurrencyBalance(IAPManager.CurrencyNames.HintCoin));
            g.Run("wait 2");
            Assert.Null(Host.MessageBoxOpen());
            // Leaving the Store: the UI that offered it is gone, so no box shows elsewhere.
            g.Run("key escape");
            // Even after the manager's Reset, no box shows once the Store scene is left.
            DailyRewardManager.SharedInstance.Reset();
            g.Run("wait 2");
            Assert.Null(Host.MessageBoxOpen());
        }
    }

    [Fact]
    public void TheReviewButtonRewardsAtMostMaxReviewsTimes()
    {
        using (var s = new Session())
        {
            // The first review press pays 5 coins; the second shows no box and the balance stays
            // 5.
            var output = s.Run("tap Store", "tap ReviewApp", "wait 1.5", "show", "tap Close", "tap ReviewApp", "wait 1.5", "show");
            Assert.Contains("[review] store review page for app 'ludo-app'", output);
            Assert.Contains("message box: Thank you! | You have received 5 Hint coin.", Session.After(output, "show"));
            Assert.DoesNotContain("message box", Session.After(output, "show", 2));
            Assert.Contains("Text \"5\" @240,695", Session.After(output, "show", 2));
        }
    }

    [Fact]
    public void WatchAdSaysNoAdIsAvailableEachTime()
    {
        using (var s = new Session())
        {
            // The button stays listed after the first try, and the second try again says no ad is
            // available.
            var output = s.Run("tap Store", "tap WatchAd", "wait 1", "tap Close", "wait 1", "show", "tap WatchAd", "wait 1", "show");
            Assert.Contains("WatchAd [Watch an ad] @", Session.After(output, "show"));
            Assert.Contains("message box: No ad available.", Session.After(output, "show", 2));
        }
    }
}
