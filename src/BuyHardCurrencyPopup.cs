using System.Collections.Generic;
using UnityEngine;

// The popup that sells gems for real money, one IAPProductItem a store offer. The items report
// the progress of a purchase to it: a waiting view while the store works, a failure view after.
public class BuyHardCurrencyPopup : MonoBehaviour
{
    [SerializeField] private UIPopUp m_popup;
    [SerializeField] private GameObject m_purchasingHierarchy;
    [SerializeField] private GameObject m_failedHierarchy;
    [SerializeField] private List<PotionPopOfferType> m_offers = new List<PotionPopOfferType>();
    [SerializeField] private GameObject m_productItemPrefab;
    [SerializeField] private LayoutGrid m_layoutGrid;

    private void Start()
    {
        foreach (PotionPopOfferType offer in m_offers)
        {
            GameObject item = SpawningHelpers.InstantiateUnderWithIdentityTransforms(m_productItemPrefab, m_layoutGrid.transform);
            item.GetComponent<IAPProductItem>().Initialise(offer, this);
        }
        m_layoutGrid.RepositionChildren();
    }

    public void HandlePurchaseStarted()
    {
        ShowState(true, false);
    }

    public void HandlePurchaseSuccess()
    {
        ShowState(false, false);
        m_popup.DismissPopup();
    }

    public void HandlePurchaseFailed()
    {
        ShowState(false, true);
    }

    public void HandlePurchaseCancelled()
    {
        ShowState(false, false);
    }

    private void ShowState(bool purchasing, bool failed)
    {
        m_purchasingHierarchy.SetActive(purchasing);
        m_failedHierarchy.SetActive(failed);
    }
}
