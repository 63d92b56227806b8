using Newtonsoft.Json;

namespace ZalviZo
{
    /// <summary>
    /// An in-app purchase offer read from JSON: the store's product, its name text and its price.
    /// Subclasses say what a successful purchase grants.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public abstract class IAPOfferType
    {
        /// <summary>
        /// The store's product id.
        /// </summary>
        [JsonProperty]
        public string ProductId;

        /// <summary>
        /// Named-text key of the offer's name.
        /// </summary>
        [JsonProperty]
        public string OfferText;

        /// <summary>
        /// The price in IAPOffers' main currency.
        /// </summary>
        [JsonProperty]
        public double Price;

        /// <summary>
        /// The price as the store shows it, with its currency sign.
        /// </summary>
        [JsonProperty]
        public string PriceString;

        public double GetPrice()
        {
            return Price;
        }

        /// <summary>
        /// The store's price text, or the price with two decimals when there is none.
        /// </summary>
        public string GetPriceString()
        {
            if (!string.IsNullOrEmpty(PriceString))
            {
                return PriceString;
            }
            return Price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Grants what was bought, once the store has confirmed the purchase.
        /// </summary>
        public abstract void PurchaseSuccessHandler(IAPReceiptData data);
    }
}
