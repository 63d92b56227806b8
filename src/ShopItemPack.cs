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

    public TimeSpan GetOfferTimeRemaining()
    {
        TimeSpan remaining = OfferEndTimeUtc - DateTime.UtcNow;
        return remaining > TimeSpan.Zero ? remaining : TimeSpan.Zero;
    }

    // A pack without upgrades is never fully owned.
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
