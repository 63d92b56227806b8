/*
 * Popup that shows one shop pack as a special offer. SetupPopup reads the pack and analytics
 * source from ShopPopupData, adds one offer entry to the layout grid when the pack can be shown,
 * and wires the close button. Closing can send a close-without-purchase analytics event, depending
 * on app configuration.
 */
using UnityEngine;
using ZalviZo;

//
// @description    Popup which displays the shop offers
//
public class ShopOfferPopUp : UIPopUp
{
    [SerializeField] GameObject m_offerItemPrefab;
    [SerializeField] LayoutGrid m_layoutGrid;
    [SerializeField] private tk2dUIItem m_dismissUiItem;

    private ShopItemPack m_currentItem;
    private string m_analyticsSource;

    public override void SetupPopup(UIPopupData data)
    {
        base.SetupPopup(data);

        // The data is expected to be ShopPopupData; the as cast yields null for any other type and
        // the field access then throws.
        m_currentItem =  (data as ShopPopupData).m_shopItem;
        m_analyticsSource = (data as ShopPopupData).m_analyticsSource;

        // The entry is spawned only when the pack is eligible and the player does not already own
        // all of its non-consumables; otherwise the grid stays empty.
        if(m_currentItem.GetIsEligible() && !m_currentItem.GetDoesPlayerOwnAllNonconsumablesFromThisPack())
        {
            GameObject offerItem = SpawningHelpers.InstantiateUnderWithIdentityTransforms(
                m_offerItemPrefab, m_layoutGrid.transform);

            OfferDetailDisplay offerDisplay = offerItem.GetComponent<OfferDetailDisplay>();
            offerDisplay.Initialise(m_currentItem, Data.Prefab, m_analyticsSource);
        }

        // The grid is repositioned whether or not an entry was added.
        m_layoutGrid.RepositionChildren();

        m_dismissUiItem.OnClick += HandleCloseButtonClicked;
    }

    private void HandleCloseButtonClicked()
    {
        // The setting is a nullable bool: a missing setting or false sends nothing, and only true
        // sends the event.
        if(Singleton<AppConfiguration>.Instance.GetConfigurationBool("SendShopOpenCloseEvents") != null)
        {
            if(Singleton<AppConfiguration>.Instance.GetConfigurationBool("SendShopOpenCloseEvents").Value == true)
            {
                Singleton<AmplitudeAnalytics>.Instance.CloseShopItemWithoutPurchase(m_currentItem, m_analyticsSource);
            }
        }

        DismissPopup();
    }
}
