/*
 * Tests in-app purchasing in the shop. Being short of gems makes the purchase sequence report
 * failure and open the gem store. The store's tile buys the configured offer through the fake app
 * store, where a purchase fails unless one was approved first. Successful purchases pay the
 * offer's gems and add to the player's tracked spend. The second test checks that the first
 * eligible offer skips ended packs, ineligible packs and packs that are fully owned.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Parse;
using UnityEngine;
using WingroveAudio;
using Xunit;
using ZalviZo;
using static PopupFixture;

public class ShopIAPTests : GameTest
{
    // 50 gems: the conclusion for 80 never applies.
    private static PotionPopOfferType Offer() => JsonConvert.DeserializeObject<PotionPopOfferType>("{ProductId:'gems', OfferText:'gems_name', Price:1.99, PriceString:'$1.99', CurrencyType:'HardCurrency', Description:'gems_desc', CurrencyAmountConclusion:{DefaultValue:50, Conclusions:[{Conditions:[{Type:'Never'}], Value:80}]}}");

    [Fact]
    public void ShortOfGemsTheGemStoreOpensAndItsTileBuysTheOfferAndTheSpendIsTracked()
    {
        Boot();
        AppConfiguration.Instance.SetConfiguration(new Dictionary<string, object>());
        BuildConfig.Instance.GetCurrentBuildProfile().m_enableIAPs = true;
        Texts("gems_name", "Pile of gems");
        Set(EngineHost.GetField<GameObject>(PurchaseSequenceController.Instance, "m_buyHardCurrencyPopupPrefab").GetComponent<BuyHardCurrencyPopup>(), "m_offers", new List<PotionPopOfferType> { Offer() });
        bool failed = false;
        // Asking for 10 gems with none owned calls the failure callback and opens the gem store.
        PurchaseSequenceController.Instance.BeginPurchaseSequence(null, PurchaseCurrency.HardCurrency, 10, null, () => failed = true);
        Step(2);
        var popup = Shown<BuyHardCurrencyPopup>("GemStorePopup");
        var item = popup.GetComponentInChildren<IAPProductItem>();
        Assert.True(failed);
        Assert.Equal("Pile of gems$1.99gems_desc", Text(item, "nameLabel") + Text(item, "costLabel") + Text(item, "text01"));

        Assert.True(Tap(item, "BuyGems"));
        // Nothing approved the first tap, so a frame later the popup moves from Purchasing to
        // Failed.
        Assert.True(Active(popup, "Purchasing"));
        Step();
        Assert.True(Active(popup, "Failed") && !Active(popup, "Purchasing"));
        AppStore.ApproveNextPurchase();
        Tap(item, "BuyGems");
        Step(11);
        // The conclusion's default of 50 is paid and the store closes.
        Assert.Equal(50, Wallet(PurchaseCurrency.HardCurrency));
        Assert.True(popup == null);
        Assert.Equal(0.5, SaveData.Instance.ProgressModel.TrackedPlayerSpendInDollars);

        // With the cloud function doubling the cost, the second purchase adds 1.99 × 2 = 3.98, so
        // the tracked spend becomes 0.5 + 3.98 = 4.48.
        ParseCloud.RegisterFunction("convertCurrency", p => (double)p["cost"] * 2);
        AppStore.ApproveNextPurchase();
        IAPOffers.Instance.PurchaseItem(Offer());
        Step(2);
        Assert.Equal(4.48, SaveData.Instance.ProgressModel.TrackedPlayerSpendInDollars, 6);
    }

    [Fact]
    public void TheFirstEligibleOfferIsRunningAllowedAndNotAllOwned()
    {
        Boot();
        // ended has no end time and never fails its condition; music is eligible only while its
        // upgrade is unowned, and later is the fallback.
        List<ShopItemPack> items = JsonConvert.DeserializeObject<List<ShopItemPack>>("[{ID:'ended', IsOffer:true}, {ID:'never', IsOffer:true, OfferEndTimeUtc:'2100-01-01', EligibilityConditions:[{Type:'Never'}]}, " +
            "{ID:'music', IsOffer:true, OfferEndTimeUtc:'2100-01-01', NonConsumableItems:[{UpgradeID:'music', EligibilityConditions:[{Type:'NotHasPermanentUpgrade', StringValue:'music'}]}]}, {ID:'later', IsOffer:true, OfferEndTimeUtc:'2100-01-01'}]");
        Set(ShopDataProvider.Instance, "m_shopItems", items);
        Assert.Equal("music", ShopDataProvider.Instance.GetFirstEligibleOffer().ID);

        NonConsumableItem upgrade = items[2].NonConsumableItems[0];
        Assert.True(upgrade.GetIsEligible());
        // Owning the upgrade makes the music pack ineligible, so the next running offer, later,
        // comes first.
        upgrade.AwardNonConsumableItem();
        Assert.False(upgrade.GetIsEligible());
        Assert.Equal(new[] { "BUYPERMANENT", "BUYPERMANENTMUSICOFF" }, WingroveRoot.Instance.PostedEvents);
        Assert.Equal("later", ShopDataProvider.Instance.GetFirstEligibleOffer().ID);
    }
}
