/*
 * Describes an IAP offer loaded from JSON, covering the display fields read by IAPProductItem, the
 * currency and amount it awards, and its eligibility conditions. Only members marked JsonProperty
 * are deserialized. On purchase success it awards the currency amount and then requests a sync of
 * save data up to the server. IsEligible combines all conditions with AND.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using ZalviZo;

[System.Serializable]
[JsonObject(MemberSerialization.OptIn)]
public class PotionPopOfferType : IAPOfferType
{
    // --- Enums ---
    public enum PurchaseTypes
    {
        HardCurrencyPurchase,
        Other
    };

    // --- Member Vars ---
    
    [JsonProperty]
    public PurchaseTypes PurchaseType;

    [JsonProperty]
    public string Description;

    [JsonProperty]
    public string StrikethroughText;

    [JsonProperty]
    public PurchaseCurrency CurrencyType;
    
    // Can get away with one instance because the offer won't change
    [JsonProperty]
    public EligibilityConclusionInt CurrencyAmountConclusion;
    
    [JsonProperty]
    public bool IsSpecialOffer;

    [JsonProperty]
    public string IconTextureID;

    [JsonProperty]
    public bool ShowBanner;

    [JsonProperty]
    public string BannerText;

    [JsonProperty]
    public string BannerTextureID;
    
    [JsonProperty]
    public List<EligibilityCondition> m_eligibilityConditions;

    // --- Member Funcs ---

    public override void PurchaseSuccessHandler(IAPReceiptData data)
    {
        // Award Currency
        CurrencyManager.Instance.AwardCurrency(CurrencyType, CurrencyAmountConclusion.GetValue());
        
        // Tell the server
        SaveData.Instance.SaveModels(SaveData.SaveType.SyncUpToServer, false, null);
    }

    /// <summary>
    /// A null or empty condition list counts as eligible, and &amp;= still evaluates every
    /// remaining condition after one fails.
    /// </summary>
    public bool IsEligible()
    {
        bool isEligible = true;
        
        if(m_eligibilityConditions != null)
        {
            foreach(EligibilityCondition condition in m_eligibilityConditions)
            {
                isEligible &= condition.GetIsValid();
            }
        }
        
        return isEligible;
    }
    
    public override string ToString()
    {
        return string.Format("[PotionPopOfferType CurrencyType={0} CurrencyAmount={1}]", CurrencyType, CurrencyAmountConclusion.GetValue());
    }
}
