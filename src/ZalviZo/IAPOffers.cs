using System;
using System.Collections;
using System.Collections.Generic;

namespace ZalviZo
{
    // In-app purchases through the store: buys an offer and reports how each purchase ended.
    public class IAPOffers : Singleton<IAPOffers>
    {
        public event Action<IAPOfferType, IAPReceiptData> OnSuccessfulPurchaseMade;
        // The data holds the store's "reason".
        public event Action<IAPOfferType, Dictionary<string, object>> OnPurchaseFailure;
        public event Action<IAPOfferType, Dictionary<string, object>> OnPurchaseCancelled;

        // ISO code of the currency that the store's prices are in.
        public string MainCurrencyType
        {
            get { return AppStore.CurrencyCode; }
        }

        // The store answers on a later frame: on success the offer grants its contents first.
        public void PurchaseItem(IAPOfferType offer)
        {
            StartCoroutine(Purchase(offer));
        }

        private IEnumerator Purchase(IAPOfferType offer)
        {
            AppStoreRequest request = AppStore.Purchase(offer.ProductId);
            do
            {
                yield return null;
            }
            while (!request.IsDone);

            if (request.Succeeded)
            {
                IAPReceiptData receipt = new IAPReceiptData(request.Receipt, request.TransactionId);
                offer.PurchaseSuccessHandler(receipt);
                if (OnSuccessfulPurchaseMade != null)
                {
                    OnSuccessfulPurchaseMade(offer, receipt);
                }
                yield break;
            }

            DebugLog.Log("[IAPOffers] Purchase of " + offer.ProductId + " ended: " + request.Error);
            Dictionary<string, object> data = new Dictionary<string, object>();
            data["reason"] = request.Error;
            Action<IAPOfferType, Dictionary<string, object>> handler = request.Cancelled ? OnPurchaseCancelled : OnPurchaseFailure;
            if (handler != null)
            {
                handler(offer, data);
            }
        }
    }
}
