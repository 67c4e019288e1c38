/*
 * Registers a daily reward settings asset, the BuyHintPopup prefab and the Store scene with
 * Engine. The Store scene adds the common objects, an IAPManager, balance panels for hint coins
 * and stars, and a column of IAPButtons built by Offer, each given a product id, title and price.
 * One of them is set up as a review button that pays hint coins. The popup prefab repeats the
 * message box layout and holds two plain buttons and two offers.
 */
using System.Collections.Generic;
using UnityEngine;
using static Kit;

/// <summary>
/// The Store scene (IAP buttons, the review and watch-ad buttons, the balances, the daily reward)
/// and the assets and prefabs the store's jobs load.
/// </summary>
public static class StoreScenes
{
    public static void Register()
    {
        Engine.RegisterPrefab("DailyRewards", () =>
        {
            // This asset is a ScriptableObject, not a GameObject. It holds one reward at index 0:
            // 10 hint coins, with an interval of 1.
            var settings = ScriptableObject.CreateInstance<DailyRewardSettings>();
            settings.SetRewardName(0, "Hint coins");
            settings.SetRewardCurrency(0, IAPManager.CurrencyNames.HintCoin);
            settings.SetRewardAmount(0, 10);
            settings.SetRewardInterval(0, 1f);
            return settings;
        });
        Engine.RegisterPrefab("BuyHintPopup", BuyHintPopupPrefab);
        Engine.RegisterScene("Store", Store);
    }

    static IAPButton Offer(string name, Transform parent, float y, string productId, string title, string price)
    {
        // The null label means no caption child. Title and price texts start empty, at x -0.5 and
        // 1.2 inside the button; the strings to show are stored in the fields set below.
        var b = Button<IAPButton>(name, parent, 0, y, null, "IAPButtonClicked");
        b.titleText = Shadowed("Text", b.transform, -0.5f, 0, "");
        b.priceText = Shadowed("Price", b.transform, 1.2f, 0, "");
        b.productId = productId;
        b.title = title;
        b.price = price;
        return b;
    }

    static void Store()
    {
        Common();
        var manager = Obj("IAPManager");
        // Buying the "noads" product is listed as hiding the ad banner.
        Add<IAPManager>(manager, m => m.HideAdBannerWhenBought = new List<string> { "noads" });
        var root = Obj("Store");
        Text("Title", root.transform, 0, 5.6f, "Store");
        Text("HintLabel", root.transform, -2f, 4.8f, "Hint coins:");
        // The panel's text object is made directly under root at y 4.8, not inside "Coins", so it
        // lines up beside the "Hint coins:" label at x -2.
        Add<CoinPanel>(Obj("Coins", root.transform), c => c.Text = Shadowed("Text", root.transform, 0, 4.8f, ""));
        Text("StarLabel", root.transform, -2f, 4.2f, "Stars:");
        Add<CurrencyPanel>(Obj("Stars", root.transform), c => { c.currencyName = IAPManager.CurrencyNames.Star; c.Text = Shadowed("Text", root.transform, 0, 4.2f, ""); });
        // Offers step down 1.1 units each: y 3, 1.9, 0.8, -0.3, -1.4, -2.5.
        Offer("SmallHints", root.transform, 3f, "hints.small", "10 hint coins", "$0.99");
        Offer("LargeHints", root.transform, 1.9f, "hints.large", "50 hint coins", "$2.99");
        Offer("Stars", root.transform, 0.8f, "stars.pack", "20 stars", "$0.99");
        Offer("NoAds", root.transform, -0.3f, "noads", "Remove ads", "$1.99");
        Offer("WatchAd", root.transform, -1.4f, "watchad", "Watch an ad", "free");
        var review = Offer("ReviewApp", root.transform, -2.5f, "review", "Review us", "+5");
        // The review offer pays 5 hint coins, and maxReviews is 1.
        review.isReviewAppButton = true;
        review.reviewRewardCurrency = IAPManager.CurrencyNames.HintCoin;
        review.reviewRewardAmount = 5;
        review.maxReviews = 1;
        Add<DailyRewardUI>(Obj("DailyReward", root.transform));
        Add<StoreScene>(root, s => s.SceneName = "Store");
    }

    /// <summary>The popup that offers hint coins: its own buttons, and IAP offers in its content.</summary>
    static GameObject BuyHintPopupPrefab()
    {
        // The popup sits at z -4. It is one unit farther from the camera than the message box
        // prefab at -5.
        var go = Obj("BuyHintPopup", null, 0, 0, -4);
        var full = Button("FullBackground", go.transform, 0, 0, null, "OnFullBackgroundClicked");
        full.GetComponent<BoxCollider2D>().size = new Vector2(20, 20);
        full.transform.localPosition = new Vector3(0, 0, 0.5f);
        var background = Obj("Background", go.transform);
        Add<SpriteRenderer>(background);
        var content = Obj("Content", go.transform, 0, 0, -0.1f);
        var buttons = new[] { Button("Button1", content.transform, 0, -3f, ""), Button("Button2", content.transform, 0, -3f, "") };
        // Both buttons are placed at (0, -3) and moved 0.1 toward the camera from the content
        // plane.
        foreach (var b in buttons) b.transform.localPosition = new Vector3(0, -3f, -0.1f);
        // Offer leaves z at 0, so the position is reset here to add the -0.1 depth. The WatchAd
        // offer below gets the same reset.
        Offer("SmallHints", content.transform, 0, "hints.small", "10 hint coins", "$0.99").transform.localPosition = new Vector3(0, 0, -0.1f);
        Offer("WatchAd", content.transform, -1.1f, "watchad", "Watch an ad", "free").transform.localPosition = new Vector3(0, -1.1f, -0.1f);
        Add<BuyHintPopup>(go, p =>
        {
            p.fullBackground = full.transform;
            p.background = background.transform;
            p.content = content.transform;
            // The title and body lines run down the content at y 2.5, 1.8, 1.3 and 0.8.
            p.title = Text("Title", content.transform, 0, 2.5f, "");
            p.body = Text("Body", content.transform, 0, 1.8f, "");
            p.body2 = Text("Body2", content.transform, 0, 1.3f, "");
            p.body3 = Text("Body3", content.transform, 0, 0.8f, "");
            p.buttons = buttons;
        });
        return go;
    }
}
