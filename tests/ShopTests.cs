/*
 * Tests the shop: buying and selecting skins with gold, the power-up list, and the in-app store's
 * removing of ads and its gold pack. Pages open by command and wait 0.4 s for their change, prices
 * and counts are read from PlayerPrefs and labels, and store messages from the captured output.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests : GameTest
{
    [Fact]
    public void TheSkinShopSellsSelectsAndDressesThePlayer()
    {
        Launch();
        PlayerPrefs.SetInt("Gold", 150);
        Run("GameManager ShopToggle", "wait 0.4");
        // OtherPage is 1 while the shop is open and goes back to 0 when Escape closes it.
        Assert.Equal(1, PlayerPrefs.GetInt("OtherPage"));
        Assert.Null(Find("Menu"));
        // The two scroll views replace each other: the other page shows RemoveAds and hides Skins,
        // and the skin page hides Others.
        Run("Shop activateOtherScrollView", "wait 0.4");
        Assert.NotNull(Find("RemoveAds"));
        Assert.Null(Find("Skins"));
        Run("Shop activateSkinScrollView", "wait 0.4");
        Assert.Null(Find("Others"));

        Run("Item2 OpenBuyPanel");
        // Item2 costs 100, so buying it with 150 gold leaves 50, marks it owned and closes the
        // panel.
        Assert.Equal("100", Find("BuyPanel").transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text);
        Run("Shop BuyButton");
        Assert.Equal(50, PlayerPrefs.GetInt("Gold"));
        Assert.Equal(1, PlayerPrefs.GetInt("2item"));
        Assert.Null(Find("BuyPanel"));
        Assert.Equal("50", Text("Coins"));

        // Opening an owned item selects it instead of offering it again. Child 4 of each item is
        // active only on the selected one.
        Run("Item2 OpenBuyPanel", "wait 0.1");
        Assert.Equal("face", PlayerPrefs.GetString("SpriteName"));
        Assert.True(Find("Item2").transform.GetChild(4).gameObject.activeSelf);
        Assert.False(Find("Item0").transform.GetChild(4).gameObject.activeSelf);

        Run("key Escape");
        Assert.Null(Find("Shop"));
        Assert.Equal(0, PlayerPrefs.GetInt("OtherPage"));
        var player = Find("Player");
        // These checks expect a scale of 0.55 and a white colour on the player after the shop
        // closes with the new skin.
        Assert.Equal(0.55f, player.transform.localScale.x);
        Assert.Equal(Color.white, player.GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void ASkinWithoutEnoughGoldStaysLocked()
    {
        Launch();
        PlayerPrefs.SetInt("Gold", 50);
        // Item5 costs more than the 50 gold held, so nothing changes and the notice shows for
        // about a second.
        Run("GameManager ShopToggle", "Item5 OpenBuyPanel", "Shop BuyButton");
        Assert.Equal(50, PlayerPrefs.GetInt("Gold"));
        Assert.Equal(0, PlayerPrefs.GetInt("5item"));
        Assert.Contains("NoFundsText(Clone): NOT ENOUGH GOLD!", Host.ScreenText());
        Wait(1.1);
        Assert.DoesNotContain("NOT ENOUGH GOLD!", Host.ScreenText());
    }

    [Fact]
    public void PowerUpItemsExpandOneAtATimeAndSellBoosts()
    {
        Launch();
        PlayerPrefs.SetInt("Gold", 60);
        var content = (RectTransform)Find("Content").transform;
        Run("PowerUp1 OnClickItem");
        Assert.Equal("Fly up 25 stairs at the start.", Find("PowerUp1Expanded").transform.GetChild(2).GetComponent<TMPro.TextMeshProUGUI>().text);
        // The content grows from 800 to 900 while one item is expanded. Opening a second item
        // collapses the first, and clicking an expanded item collapses it.
        Assert.Equal(900, content.sizeDelta.y);
        Run("PowerUp2 OnClickItem");
        Assert.NotNull(Find("PowerUp1"));
        Assert.Null(Find("PowerUp1Expanded"));
        Run("PowerUp2Expanded OnClickItem");
        Assert.NotNull(Find("PowerUp2"));
        Assert.Equal(800, content.sizeDelta.y);

        Run("PowerUp1 OnClickItem", "PowerUp1Expanded onBuy");
        // The first boost costs 50: 60 gold leaves 10, and the count and the Boost1 label both
        // become 1.
        Assert.Equal(10, PlayerPrefs.GetInt("Gold"));
        Assert.Equal(1, PlayerPrefs.GetInt("Jump1stCount"));
        Assert.Equal("1", Find("Boost1").transform.GetChild(1).GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Contains("PowerUps/NoFundsText(Clone): PURCHASE SUCESSFUL!", Host.ScreenText());
        // Waiting 1.1 s lets the success notice go before the second purchase, which 10 gold
        // cannot pay for.
        Wait(1.1);
        Run("PowerUp1Expanded onBuy");
        Assert.Equal(10, PlayerPrefs.GetInt("Gold"));
        Assert.Equal(1, PlayerPrefs.GetInt("Jump1stCount"));
        Assert.Contains("PowerUps/NoFundsText(Clone): NOT ENOUGH GOLD!", Host.ScreenText());
    }

    // Closing an expanded item with its X clears Expanded and shrinks the list back, so another item expands afterwards.
    [Fact]
    public void AnotherItemExpandsAfterTheXClosedOne()
    {
        Launch();
        Run("PowerUp1 OnClickItem", "PowerUp1Expanded Close");
        // After the close, the list is back at its collapsed height of 800.
        Assert.Equal(800, ((RectTransform)Find("Content").transform).sizeDelta.y);
        Run("PowerUp3 OnClickItem");
        Assert.NotNull(Find("PowerUp1"));
        Assert.NotNull(Find("PowerUp3Expanded"));
    }

    [Fact]
    public void TheStoreRefusesRemovingAdsAndRestoringIsNotSupportedHere()
    {
        Launch();
        // By default the store declines payment, and restoring fails on this platform, so
        // AdsRemoved stays 0.
        Run("Purchaser BuyNoAds", "Purchaser RestorePurchases", "wait 0.1");
        string output = Output();
        Assert.Contains("Store: payment for removeads declined", output);
        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'removeads', PurchaseFailureReason: PaymentDeclined", output);
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = LinuxPlayer", output);
        Assert.Equal(0, PlayerPrefs.GetInt("AdsRemoved"));
    }

    [Fact]
    public void PaidPurchasesRemoveAdsAndAddGold()
    {
        Launch();
        // The finally block sets storePays back to false even if a command throws, so later tests
        // get the declining store again.
        UnityPurchasing.storePays = true;
        try
        {
            Run("GameManager ShopToggle", "Purchaser BuyNoAds", "Purchaser Buy100Gold", "wait 0.1");
        }
        finally
        {
            UnityPurchasing.storePays = false;
        }
        // A paid ad removal stores 99, and the gold pack adds 100 to the zero gold of a fresh
        // launch.
        Assert.Equal(99, PlayerPrefs.GetInt("AdsRemoved"));
        Assert.Equal(100, PlayerPrefs.GetInt("Gold"));
        Assert.Equal("100", Text("Coins"));
        Output();
        Run("GameManager ShopToggle");
        // Toggling the shop closed after the purchase logs the banner's removal instead of showing
        // it.
        Assert.Contains("Banner ad removed", Output());

        Run("GameManager Restart", "wait 0.1", "GameManager ShopToggle", "wait 0.4", "Shop activateOtherScrollView", "wait 0.4");
        Assert.NotNull(Find("Others"));
        // After a restart the ad removal item is gone from the other page, and starting a round
        // shows no banner.
        Assert.Null(Find("RemoveAds"));
        Touch();
        Assert.DoesNotContain("Banner ad shown", Output());
    }
}
