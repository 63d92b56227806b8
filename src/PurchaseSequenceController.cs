using System;

/// <summary>
/// Runs a purchase with the game's currencies: charges the wallet, or leads the player to buy
/// more currency when it is short, then reports the outcome through one of the callbacks.
/// </summary>
public class PurchaseSequenceController : Singleton<PurchaseSequenceController>
{
    /// <summary>
    /// Buys the item (null for a purchase that is not a shop item, such as a continue) for cost of
    /// the currency. onSuccess receives what was charged; onFailure runs when the purchase does
    /// not happen.
    /// </summary>
    public void BeginPurchaseSequence(ShopItemPack item, PurchaseCurrency currency, int cost, Action<CompletedPurchaseData> onSuccess, Action onFailure)
    {
        throw new NotImplementedException();
    }
}
