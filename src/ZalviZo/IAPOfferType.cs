using Newtonsoft.Json;

namespace ZalviZo
{
    // An in-app purchase offer read from JSON; subclasses grant what was bought.
    [System.Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public abstract class IAPOfferType
    {
        [JsonProperty]
        public string ProductId;

        [JsonProperty]
        public string OfferText;

        [JsonProperty]
        public double Price;

        // As the store shows it, with its currency sign.
        [JsonProperty]
        public string PriceString;

        public double GetPrice()
        {
            return Price;
        }

        public string GetPriceString()
        {
            if (!string.IsNullOrEmpty(PriceString))
            {
                return PriceString;
            }
            return Price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
        }

        public abstract void PurchaseSuccessHandler(IAPReceiptData data);
    }
}
