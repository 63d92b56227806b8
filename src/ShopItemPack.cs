/*
 * Describes one shop item loaded from JSON: its text keys, price, upgrades and conditions, plus
 * the offer fields used by time-limited items. GetIsEligible combines the conditions with the
 * offer clock, and the ownership check looks up each upgrade ID in the saved boost model.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

// A shop item read from JSON, bought with the game's currencies; offers are time-limited items.
[Serializable]
[JsonObject(MemberSerialization.OptIn)]
public class ShopItemPack
{
    [JsonProperty]
    public string ID;

    [JsonProperty]
    public string NameText;

    [JsonProperty]
    public string DescriptionText;

    [JsonProperty]
    public PurchaseCurrency CurrencyType;

    [JsonProperty]
    public int Cost;

    [JsonProperty]
    public List<NonConsumableItem> NonConsumableItems;

    [JsonProperty]
    public List<EligibilityCondition> EligibilityConditions;

    // --- Offers ---

    [JsonProperty]
    public bool IsOffer;

    [JsonProperty]
    public DateTime OfferEndTimeUtc;

    [JsonProperty]
    public string ReplacesShopItemID;

    [JsonProperty]
    public string OfferButtonTextureID;

    [JsonProperty]
    public bool ShowOfferDiscountBanner;

    // Named text; {0} is the percentage off.
    [JsonProperty]
    public string DiscountOfferBannerText;

    [JsonProperty]
    public string DiscountOfferBannerTextureID;

    public bool GetIsEligible()
    {
        // A single failing condition rules the item out; a null list counts as no conditions.
        if (EligibilityConditions != null && !EligibilityConditions.TrueForAll(condition => condition.GetIsValid()))
        {
            return false;
        }

        // A regular item passes here; an offer also needs time left, so it drops out once its end
        // time has passed.
        return !IsOffer || GetOfferTimeRemaining() > TimeSpan.Zero;
    }

    public TimeSpan GetOfferTimeRemaining()
    {
        TimeSpan remaining = OfferEndTimeUtc - DateTime.UtcNow;
        // Clamped at zero, so an expired offer reports no time left instead of a negative span.
        return remaining > TimeSpan.Zero ? remaining : TimeSpan.Zero;
    }

    // A pack without upgrades is never fully owned.
    public bool GetDoesPlayerOwnAllNonconsumablesFromThisPack()
    {
        return NonConsumableItems != null && NonConsumableItems.Count > 0
            && NonConsumableItems.TrueForAll(item => Singleton<SaveData>.Instance.BoostModel.GetHasPurchasedPermanentUpgrade(item.UpgradeID));
    }
}
