/*
 * Converts the price of each successful in-app purchase into dollars through the Parse cloud
 * function convertCurrency and records the result as tracked player spend. It waits for
 * AppConfiguration before subscribing to IAPOffers. Purchases are ignored until then, and also
 * whenever IAPs are disabled in BuildConfig. Listeners of the event receive the dollar amount only
 * when conversion succeeds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZalviZo;

public class IAPCurrencyConverter : Singleton<IAPCurrencyConverter>
{
    /// <summary>
    /// Raised only on a successful conversion, carrying the offer, the receipt and the dollar
    /// price.
    /// </summary>
    public event System.Action<IAPOfferType, IAPReceiptData, double> OnIAPSuccessWithCurrencyConversion;
    
    bool m_initialised;
    
    private IEnumerator Start()
    {
        //Run through singleton init
        while(!AppConfiguration.Instance.Initialised)
        {
            yield return null;
        }
        
        IAPOffers.Instance.OnSuccessfulPurchaseMade += HandleOnSuccessfulPurchaseMade;
        
        m_initialised = true;
    }
    
    private void HandleOnSuccessfulPurchaseMade(IAPOfferType offerType, IAPReceiptData receiptData)
    {
        if(m_initialised && BuildConfig.Instance.GetAreIAPsEnabled())
        {
            StartCoroutine(ConvertCurrencyCoroutine(offerType, receiptData));
        }
    }

    private IEnumerator ConvertCurrencyCoroutine(IAPOfferType offerType, IAPReceiptData receiptData)
    {
        // The offer's price is sent together with IAPOffers' main currency code, so the conversion
        // starts from that currency.
        double amountPaid = offerType.GetPrice();
        
        // Convert
        var convertParams = new Dictionary<string, object>();
        convertParams.Add("cost", amountPaid);
        convertParams.Add("currencyCode", IAPOffers.Instance.MainCurrencyType);
        
        ParseCloudCallWaiter<object> callWaiter = new ParseCloudCallWaiter<object>("convertCurrency", convertParams);
        callWaiter.MaxAttempts = 10;
        // Polls the waiter once per frame until it reports done, with MaxAttempts set to 10 before
        // polling starts.
        while (!callWaiter.IsDone())
        {
            yield return null;
        }
        
        // Only a boxed double counts as success; any other result type, including other numeric
        // types, takes the fallback path.
        if (!callWaiter.IsError() && callWaiter.GetResult() is double)
        {
            double priceInDollars = (double)callWaiter.GetResult();

            DebugLog.Log("[IAPCurrencyConverter] Parse convertCurrency success. Price in dollars == " + priceInDollars);
            
            SaveData.Instance.ProgressModel.TrackPlayerSpend(priceInDollars);

            // Notify
            if (OnIAPSuccessWithCurrencyConversion != null)
            {
                OnIAPSuccessWithCurrencyConversion(offerType, receiptData, priceInDollars);
            }
        }
        else
        {
            // The fallback records 0.5 and raises no event, which is still enough for
            // HelpshiftManager to tag the player as paid.
            SaveData.Instance.ProgressModel.TrackPlayerSpend(0.5); // Prevent players from getting free levels through
        }
    }
    
    private void OnDestroy()
    {
        IAPOffers.Instance.OnSuccessfulPurchaseMade -= HandleOnSuccessfulPurchaseMade;
    }
}
