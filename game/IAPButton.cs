/*
 * A GUIButton that shows a product title and price in two shadowed labels. Whenever the public
 * title or price fields differ from the last values written, it pushes the change to the labels;
 * exceptions while updating are swallowed on start and on every frame.
 */
using UnityEngine;
using System;

public class IAPButton : GUIButton
{
    public string title;
    public string price;
    public ShadowedText titleText;
    public ShadowedText priceText;

    /// <summary>
    /// Last values written to the labels; each frame they are compared with title and price.
    /// </summary>
    string _title;
    string _price;

    public string productId;
    public bool isReviewAppButton;
    public string reviewRewardCurrency;
    public int reviewRewardAmount;
    public int maxReviews;

    #region GUIButton Overrides

    protected override void OnStart()
    {
        base.OnStart();
        try
        {
            UpdateTitle();
            UpdatePrice();
        }
        catch (Exception)
        {
        }
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        try
        {
            if (title != _title)
            {
                UpdateTitle();
            }
            if (price != _price)
            {
                UpdatePrice();
            }
        }
        catch (Exception)
        {
            
        }
    }

    #endregion

    #region Private methods

    void UpdateTitle()
    {
        titleText.Text = _title = title;
    }

    void UpdatePrice()
    {
        priceText.Text = _price = price;
    }

    #endregion
}
