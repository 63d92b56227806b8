/*
 * Popup showing the details of one shop pack. SetupPopup passes the pack, prefab and analytics
 * source from ShopPopupData to the detail display, and closing can send a close-without-purchase
 * analytics event when app configuration enables it.
 */
using UnityEngine;
using ZalviZo;
using Parse;

//
// @description    Popup which displays the shop offers
//
public class ShopPopup : UIPopUp {

    [SerializeField] private tk2dUIItem m_dismissUiItem;
    [SerializeField] private ShopItemDetailDisplay m_detailDisplay;

    private ShopItemPack m_currentItem;
    private string m_analyticsSource;

    public override void SetupPopup(UIPopupData data)
    {
        base.SetupPopup(data);

        // Data of any other type gives null here and the next line throws.
        var shopData = data as ShopPopupData;
        m_currentItem = shopData.m_shopItem;
        m_analyticsSource = shopData.m_analyticsSource;

        m_detailDisplay.Initialise(m_currentItem, data.Prefab, m_analyticsSource);

        m_dismissUiItem.OnClick += HandleCloseButtonClicked;
    }

    private void HandleCloseButtonClicked()
    {
        // Nothing is sent when the setting is missing or false.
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
