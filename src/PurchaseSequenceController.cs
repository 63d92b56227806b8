using System;
using System.Collections;

// Runs a purchase with the game's currencies and reports the outcome on a later frame (the popup
// that starts it dismisses itself first).
public class PurchaseSequenceController : Singleton<PurchaseSequenceController>
{
    public void BeginPurchaseSequence(ShopItemPack item, PurchaseCurrency currency, int cost, Action<CompletedPurchaseData> onSuccess, Action onFailure)
    {
        StartCoroutine(PurchaseSequence(item, currency, cost, onSuccess, onFailure));
    }

    private IEnumerator PurchaseSequence(ShopItemPack item, PurchaseCurrency currency, int cost, Action<CompletedPurchaseData> onSuccess, Action onFailure)
    {
        yield return null;

        if (!Singleton<CurrencyManager>.Instance.SpendCurrency(currency, cost))
        {
            DebugLog.Log("[PurchaseSequenceController] Not enough " + currency + " for " + cost);
            if (onFailure != null)
            {
                onFailure();
            }
            yield break;
        }

        Singleton<SaveData>.Instance.SaveModels(SaveData.SaveType.LocalOnly, false);
        CompletedPurchaseData data = new CompletedPurchaseData();
        data.BeansCharged = currency == PurchaseCurrency.SoftCurrency ? cost : 0;
        data.GemsCharged = currency == PurchaseCurrency.HardCurrency ? cost : 0;
        if (onSuccess != null)
        {
            onSuccess(data);
        }
    }
}
