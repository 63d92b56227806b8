using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// An item of the shop read from JSON, bought with the game's currencies: its price, the permanent
/// upgrades it holds, when it may be shown, and, for a time-limited offer, its end time, the
/// regular item it stands in for and the looks of its map button.
/// </summary>
[Serializable]
[JsonObject(MemberSerialization.OptIn)]
public class ShopItemPack
{
    [JsonProperty]
    public string ID;

    /// <summary>
    /// Named-text keys of the item's name and description.
    /// </summary>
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

    /// <summary>
    /// When the offer ends (UTC).
    /// </summary>
    [JsonProperty]
    public DateTime OfferEndTimeUtc;

    /// <summary>
    /// ID of the regular item that this offer stands in for, if any.
    /// </summary>
    [JsonProperty]
    public string ReplacesShopItemID;

    [JsonProperty]
    public string OfferButtonTextureID;

    [JsonProperty]
    public bool ShowOfferDiscountBanner;

    /// <summary>
    /// Named-text key of the banner's format text; {0} is the percentage off.
    /// </summary>
    [JsonProperty]
    public string DiscountOfferBannerText;

    [JsonProperty]
    public string DiscountOfferBannerTextureID;

    /// <summary>
    /// Every eligibility condition holds (no conditions: eligible), and an offer has not ended.
    /// </summary>
    public bool GetIsEligible()
    {
        if (EligibilityConditions != null)
        {
            foreach (EligibilityCondition condition in EligibilityConditions)
            {
                if (!condition.GetIsValid())
                {
                    return false;
                }
            }
        }

        if (IsOffer && GetOfferTimeRemaining() <= TimeSpan.Zero)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Time left until the offer ends, never below zero.
    /// </summary>
    public TimeSpan GetOfferTimeRemaining()
    {
        TimeSpan remaining = OfferEndTimeUtc - DateTime.UtcNow;
        return remaining > TimeSpan.Zero ? remaining : TimeSpan.Zero;
    }

    /// <summary>
    /// True when the pack holds permanent upgrades and the player has bought every one of them. A
    /// pack without any is never fully owned.
    /// </summary>
    public bool GetDoesPlayerOwnAllNonconsumablesFromThisPack()
    {
        if (NonConsumableItems == null || NonConsumableItems.Count == 0)
        {
            return false;
        }

        foreach (NonConsumableItem item in NonConsumableItems)
        {
            if (!Singleton<SaveData>.Instance.BoostModel.GetHasPurchasedPermanentUpgrade(item.UpgradeID))
            {
                return false;
            }
        }
        return true;
    }

    public override string ToString()
    {
        return string.Format("[ShopItemPack ID={0} Cost={1} {2}]", ID, Cost, CurrencyType);
    }
}
