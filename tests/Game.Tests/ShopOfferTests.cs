/*
 * Tests the map's offer button and the shop popups. An offer pack that replaces a regular pack
 * gets a countdown and a discount banner on the button. Tapping the button opens the offer popup,
 * whose buy button spends the currency, grants the upgrade and closes both popup and button. The
 * shop popup shows a pack's cost and reports a close without purchase when the configuration asks
 * for it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;
using ZalviZo;
using static PopupFixture;
using static PurchaseCurrency;

public class ShopOfferTests : GameTest
{
    [Fact]
    public void TheMapButtonShowsAndOpensTheOffer()
    {
        Boot();
        AppConfiguration.Instance.SetConfiguration(new Dictionary<string, object> { { "HOURS_DISPLAY_CUTOFF", 48 } });
        Texts("banner", "{0}% off");
        // Ends 2.5 hours and 30 seconds ahead, so within the 48-hour cutoff the countdown reads
        // 02:30.
        ShopItemPack offer = new ShopItemPack
        {
            ID = "offer", NameText = "Music", IsOffer = true, Cost = 75, CurrencyType = HardCurrency,
            OfferEndTimeUtc = DateTime.UtcNow.AddHours(2.5).AddSeconds(30), ReplacesShopItemID = "regular",
            ShowOfferDiscountBanner = true, DiscountOfferBannerText = "banner",
            NonConsumableItems = new List<NonConsumableItem> { new NonConsumableItem { UpgradeID = "music" } },
        };
        // The regular pack costs 100 and the offer 75, so the banner reads 25% off.
        Set(ShopDataProvider.Instance, "m_shopItems", new List<ShopItemPack> { new ShopItemPack { ID = "regular", Cost = 100 }, offer });

        ShopOfferPopUp offerPopup = Prefab<ShopOfferPopUp>("OfferPopup", "m_offerItemPrefab", Prefab<OfferDetailDisplay>("OfferItem").gameObject);
        MapOfferButton button = Object.Instantiate(Prefab<MapOfferButton>("OfferButton", "m_offerPopupPrefab", offerPopup.gameObject));
        Step();
        Assert.Equal("02:30", Text(button, "offerCountdown"));
        Assert.Equal("25% off", Text(button, "discountBannerText"));

        Assert.True(Tap(button, "uiItem"));
        Step();
        var popup = Shown<ShopOfferPopUp>("OfferPopup");
        Assert.Equal("Music", Text(popup, "layoutGrid/OfferItem(Clone)/nameText"));
        CurrencyManager.Instance.AwardCurrency(HardCurrency, 80);
        Tap(popup, "layoutGrid/OfferItem(Clone)/buyButton");
        Step(2);
        // 80 gems less the offer's cost of 75 leaves 5.
        Assert.Equal(5, Wallet(HardCurrency));
        Assert.True(SaveData.Instance.BoostModel.GetHasPurchasedPermanentUpgrade("music"));
        Assert.True(popup == null);
        // Once the upgrade is owned, the offer button hides.
        Assert.False(Active(button, "hierarchy"));
    }

    [Fact]
    public void TheShopPopupShowsItsPackAndReportsClosing()
    {
        Boot();
        AppConfiguration.Instance.SetConfiguration(new Dictionary<string, object> { { "SendShopOpenCloseEvents", true } });
        ShopPopup prefab = Prefab<ShopPopup>("ShopPopup");
        ShopItemPack pack = new ShopItemPack { NameText = "Pack", Cost = 1500, CurrencyType = SoftCurrency };
        UIPopupManager.Instance.DisplayPopup(prefab.gameObject, new ShopPopupData { m_shopItem = pack, m_analyticsSource = "MAP" });
        Step();
        var popup = Shown<ShopPopup>("ShopPopup");
        Assert.Equal("1,500", Text(popup, "detailDisplay/costLabel/amountText"));

        // Buying leaves the popup open; only the dismiss item closes it, and that close sends the
        // event.
        Tap(popup, "detailDisplay/buyButton");
        Step(2);
        Assert.True(popup != null);
        Tap(popup, "dismissUiItem");
        Step();
        Assert.True(popup == null);
        Assert.True(Sent("CloseShopItemWithoutPurchase"));
    }
}
