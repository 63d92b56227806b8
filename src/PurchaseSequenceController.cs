using System;
using System.Collections;
using UnityEngine;

// Runs a purchase with the game's currencies and reports the outcome on a later frame (the popup
// that starts it dismisses itself first). Short of gems, it opens the gem store.
public class PurchaseSequenceController : Singleton<PurchaseSequenceController>
{
    [SerializeField] private GameObject m_buyHardCurrencyPopupPrefab;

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
            if (currency == PurchaseCurrency.HardCurrency)
            {
                // The gem store takes the place of a popup that is still showing.
                Singleton<UIPopupManager>.Instance.DismissCurrentPopup();
                Singleton<UIPopupManager>.Instance.DisplayPopup(m_buyHardCurrencyPopupPrefab);
            }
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
