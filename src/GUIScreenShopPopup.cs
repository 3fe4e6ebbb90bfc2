using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Shop popup for a single product identified as "Pills Pack". It fills its labels from the
/// product's store metadata, starts the purchase through the IAP manager and, while it exists,
/// listens for processed purchases to credit 50000 coins on success.
/// </summary>
public class GUIScreenShopPopup : GUIScreenBase
{
    public UILabel productNameLabel;
    public UILabel productPriceLabel;

    void Awake()
    {
        // A static event subscription, removed in OnDestroy so a destroyed popup is not called.
        GjIAPManager.OnIAPurchaseProcessed += OnIAPurchaseProcessed;

        Product product = GjIAPManager.Instance.GetProduct("Pills Pack");

        productNameLabel.text = product.metadata.localizedTitle;
        productPriceLabel.text = product.metadata.localizedDescription;
    }

    void OnDestroy()
    {
        GjIAPManager.OnIAPurchaseProcessed -= OnIAPurchaseProcessed;
    }

    public void OnBuyButtonClicked()
    {
        GjIAPManager.Instance.BuyProductWithID("Pills Pack");
    }

    void OnIAPurchaseProcessed(Product purchasedProduct, bool success)
    {
        #region PILLS PACK
        // Only successful purchases whose id matches exactly, case included, are credited.
        if (success && String.Equals(purchasedProduct.definition.id, "Pills Pack", StringComparison.Ordinal))
        {
        	// The saved balance is captured before the credit for the analytics call.
        	int startingCurrency = GjGameProgressManager.saveGame.coins;
            GjPlayer.levelCoins += 50000;
        	GjGameProgressManager.SaveProgress();
            
            GjAnalytics.OnIAPPurchase(startingCurrency, GjPlayer.highScore);
        }
        #endregion
    }
}
