/*
 * Checks the shop through the main menu: the shop button waits for the purchasing store to
 * initialise, the popup shows the product, and purchases are granted only when charged. Charge is
 * swapped to approve a payment and put back in a finally block so later tests keep refusing.
 * Grants are checked in coins, in the Facebook and analytics events, and again after a relaunch
 * that keeps the data folder.
 */
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests
{
    [Fact]
    public void TheShopButtonStaysDisabledUntilTheStoreInitialises()
    {
        // The stand-in store answers before the menu opens; a second start holds it back.
        TestGame.Launch();
        Scenes.Start();
        GameObject store = GameObject.Find("PurchasingStore");
        // Deactivating the store object holds back its answer.
        store.SetActive(false);
        Commands.Wait(0.5f);
        GameObject button = TestGame.OpenMenu.transform.Find("Button_Shop").gameObject;
        Assert.Equal(UIButtonColor.State.Disabled, button.GetComponent<UIButton>().state);
        Assert.False(button.GetComponent<BoxCollider>().enabled);
        TestGame.Run("click OnShopButtonClicked");
        // A click on the disabled button leaves the menu in place.
        Assert.Equal(GjGuiStateType.main_menu, TestGame.Menu);

        store.SetActive(true);
        Commands.Wait(0.1f);
        // Within 0.1 seconds of reactivating, the store has answered and the button is enabled.
        Assert.Equal(UIButtonColor.State.Normal, button.GetComponent<UIButton>().state);
        Assert.True(button.GetComponent<BoxCollider>().enabled);
        TestGame.Run("click OnShopButtonClicked");
        Assert.Equal(GjGuiStateType.shop_popup, TestGame.Menu);
        TestGame.NoErrors();
    }

    [Fact]
    public void TheShopPopupShowsTheStoreProductAndClosesBackToTheMenu()
    {
        TestGame.Launch();
        TestGame.Run("click OnShopButtonClicked");
        Assert.Equal(GjGuiStateType.shop_popup, TestGame.Menu);
        Assert.Equal("Pills Pack", TestGame.LabelText("Label_ProductName"));
        Assert.Equal("Consumable Pills Pack", TestGame.LabelText("Label_ProductDescription"));
        TestGame.Run("click ClosePopup");
        Assert.Equal(GjGuiStateType.main_menu, TestGame.Menu);
        TestGame.NoErrors();
    }

    [Fact]
    public void AnUnpaidPurchaseGivesNoPills()
    {
        TestGame.Launch();
        TestGame.Run("click OnShopButtonClicked");
        TestGame.Run("click OnBuyButtonClicked");
        // Launch sets Charge to refuse, so the buy click gives no coins, records no event and
        // leaves the popup open.
        Assert.Equal(0, GjPlayer.levelCoins);
        Assert.Empty(Analytics.events);
        Assert.Equal(GjGuiStateType.shop_popup, TestGame.Menu);
        TestGame.NoErrors();
    }

    [Fact]
    public void APaidPillsPackGives50000PillsSavedAndTheIAPEvent()
    {
        TestGame.LaunchWithSave(TestGame.Veteran(120, 33));
        TestGame.Run("click OnShopButtonClicked");
        UnityPurchasing.Charge = p => true;
        try
        {
            TestGame.Run("click OnBuyButtonClicked");
        }
        finally
        {
            UnityPurchasing.Charge = p => false;
        }
        // The save's 120 coins plus the 50000 pills from the pack give 50120.
        Assert.Equal(50120, GjPlayer.levelCoins);
        // Both events carry the save's 120 coins and high score of 33 as their parameter values.
        Assert.Equal(new object[] { 120, 33 }, FB.LoggedEvents.Single(e => e.name == "IAPPurchase").parameters.Values);
        Assert.Equal(new object[] { 120, 33 }, Analytics.events.Single(e => e.Key == "IAPPurchase").Value.Values);
        // Keeping the data folder reloads the same save, proving the coins were written.
        TestGame.Launch(keepData: true);
        Assert.Equal(50120, GjPlayer.levelCoins);
        TestGame.NoErrors();
    }

    [Fact]
    public void ProcessPurchaseRefusesAnUnknownProduct()
    {
        TestGame.Launch();
        TestGame.Run("click OnShopButtonClicked");
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct("Gems Pack", ProductType.Consumable, new IDs());
        // Reinitialising with a product the game does not sell makes it available for
        // ProcessPurchase.
        UnityPurchasing.Initialize(GjIAPManager.Instance, builder);
        Commands.Wait(0.1f);
        bool? accepted = null;
        System.Action<Product, bool> listen = (p, ok) => accepted = ok;
        GjIAPManager.OnIAPurchaseProcessed += listen;
        GjIAPManager.Instance.ProcessPurchase(new PurchaseEventArgs(GjIAPManager.Instance.GetProduct("Gems Pack")));
        // The listener is removed from the static event before asserting, so it cannot outlive
        // this test.
        GjIAPManager.OnIAPurchaseProcessed -= listen;
        // Assert.False on the nullable fails if the event never fired, so it must fire and refuse.
        Assert.False(accepted);
        Assert.Equal(0, GjPlayer.levelCoins);
        Assert.Empty(Analytics.events);
    }
}
