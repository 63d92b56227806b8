using System;
using UnityEngine;

/// <summary>
/// The popup that sells gems for real money, one IAPProductItem a store offer. The items report
/// the progress of a purchase to it.
/// </summary>
public class BuyHardCurrencyPopup : MonoBehaviour
{
    public void HandlePurchaseStarted()
    {
        throw new NotImplementedException();
    }

    public void HandlePurchaseSuccess()
    {
        throw new NotImplementedException();
    }

    public void HandlePurchaseFailed()
    {
        throw new NotImplementedException();
    }

    public void HandlePurchaseCancelled()
    {
        throw new NotImplementedException();
    }
}
