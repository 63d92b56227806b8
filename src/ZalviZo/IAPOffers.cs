using System;
using System.Collections.Generic;

namespace ZalviZo
{
    /// <summary>
    /// In-app purchases through the store: buys an offer and reports how each purchase ended.
    /// </summary>
    public class IAPOffers : Singleton<IAPOffers>
    {
        /// <summary>
        /// Fired after the store has confirmed a purchase, with the offer and the receipt.
        /// </summary>
        public event Action<IAPOfferType, IAPReceiptData> OnSuccessfulPurchaseMade;

        /// <summary>
        /// Fired when a purchase fails; the data may hold a "reason".
        /// </summary>
        public event Action<IAPOfferType, Dictionary<string, object>> OnPurchaseFailure;

        /// <summary>
        /// Fired when the player cancels a purchase; the data may hold a "reason".
        /// </summary>
        public event Action<IAPOfferType, Dictionary<string, object>> OnPurchaseCancelled;

        /// <summary>
        /// ISO code of the currency that the store's prices are in.
        /// </summary>
        public string MainCurrencyType
        {
            get { return AppStore.CurrencyCode; }
        }

        /// <summary>
        /// Buys the offer's product through the store. On success the offer grants its contents
        /// and OnSuccessfulPurchaseMade fires; otherwise OnPurchaseFailure or OnPurchaseCancelled.
        /// </summary>
        public void PurchaseItem(IAPOfferType offer)
        {
            throw new NotImplementedException();
        }
    }
}
