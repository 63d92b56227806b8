/*
 * Displays one hard-currency offer row inside BuyHardCurrencyPopup and starts that offer's
 * purchase when tapped. Initialise must be called with the offer and the owning popup before a
 * click or purchase event arrives, because the handlers use both. The row subscribes to IAPOffers'
 * success, failure and cancel events and forwards to the popup only those for its own offer.
 * Textures loaded for the icon and banner are released in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using ZalviZo;

/// <summary>
/// GUI IAP product item.
/// </summary>
public class IAPProductItem : MonoBehaviour
{
    [SerializeField]
    private GameObject m_receivedMonehPopup;
    
    [SerializeField]
    private tk2dTextMesh m_nameLabel;
    
    [SerializeField]
    private tk2dUIItem m_uiItem;

    [SerializeField]
    private tk2dTextMesh m_costLabel;

    [SerializeField]
    private Renderer m_iconSprite;

    [SerializeField]
    private tk2dTextMesh m_text01;

    [SerializeField]
    private tk2dTextMesh m_text02;

    [SerializeField]
    private tk2dTextMesh m_text03;

    [SerializeField]
    private GameObject m_bannerHierarchy;

    [SerializeField]
    private tk2dTextMesh m_bannerText;

    [SerializeField]
    private Renderer m_bannerSprite;
    
    private PotionPopOfferType m_offer;
    
    private BuyHardCurrencyPopup m_popup;

    /// <summary>
    /// Filled by UpdateSpriteWithLoadedTexture through out. The banner one stays null when no
    /// banner is shown, and OnDestroy checks for that before deregistering.
    /// </summary>
    private DownloadableAsset m_loadedTexture;
    private DownloadableAsset m_loadedBanner;

    public void Initialise(PotionPopOfferType offer, BuyHardCurrencyPopup popup)
    {
        m_popup = popup;
        m_offer = offer;
        m_nameLabel.text = ZalviZo.LanguageProvider.Instance.GetNamedTextImmediate(m_offer.OfferText);
        
        AssetCatalogueUtils.UpdateSpriteWithLoadedTexture(m_iconSprite, offer.IconTextureID, true, out m_loadedTexture);

        // Configure UI.
        if (string.IsNullOrEmpty(offer.StrikethroughText))
        {
            // Without strikethrough text, only m_text01 can show; it holds the description and is
            // hidden when there is none.
            if (!string.IsNullOrEmpty(offer.Description))
            {
                m_text01.text = ZalviZo.LanguageProvider.Instance.GetNamedTextImmediate(offer.Description);
            }
            else
            {
                m_text01.gameObject.SetActive(false);
            }

            m_text02.gameObject.SetActive(false);
            m_text03.gameObject.SetActive(false);
        }
        else
        {
            // With strikethrough text, m_text01 is hidden, m_text02 shows the strikethrough and
            // m_text03 shows the description if there is one.
            m_text01.gameObject.SetActive(false);
            m_text02.text = ZalviZo.LanguageProvider.Instance.GetNamedTextImmediate(offer.StrikethroughText);

            if (!string.IsNullOrEmpty(offer.Description))
            {
                m_text03.text = ZalviZo.LanguageProvider.Instance.GetNamedTextImmediate(offer.Description);
            }
            else
            {
                m_text03.gameObject.SetActive(false);
            }
        }

        if (offer.ShowBanner)
        {
            m_bannerHierarchy.SetActive(true);

            m_bannerText.text = ZalviZo.LanguageProvider.Instance.GetNamedTextImmediate(offer.BannerText);

            AssetCatalogueUtils.UpdateSpriteWithLoadedTexture(m_bannerSprite, offer.BannerTextureID, true, out m_loadedBanner);
        }
        else
        {
            m_bannerHierarchy.SetActive(false);
        }

        // Price text comes straight from the offer rather than through a localisation key.
        m_costLabel.text = offer.GetPriceString();
    }
    
    void Start ()
    {
        m_uiItem.OnClick += HandleClick;
        
        // Every row subscribes, so each purchase event reaches all rows and the offer check in
        // each handler picks out the right one.
        IAPOffers.Instance.OnSuccessfulPurchaseMade += HandleOnSuccessfulPurchaseMade;
        IAPOffers.Instance.OnPurchaseFailure += HandleOnPurchaseFailure;
        IAPOffers.Instance.OnPurchaseCancelled += HandleOnPurchaseCancelled;
    }
    
    void OnDestroy()
    {
        m_uiItem.OnClick -= HandleClick;

        // Unsubscribing is skipped when the IAPOffers singleton is already gone.
        if(IAPOffers.Instance != null)
        {
            IAPOffers.Instance.OnSuccessfulPurchaseMade -= HandleOnSuccessfulPurchaseMade;
            IAPOffers.Instance.OnPurchaseFailure -= HandleOnPurchaseFailure;
            IAPOffers.Instance.OnPurchaseCancelled -= HandleOnPurchaseCancelled;
        }

        if (m_loadedTexture != null)
        {
            m_loadedTexture.DeRegisterLoadAsTexture();
        }

        if (m_loadedBanner != null)
        {
            m_loadedBanner.DeRegisterLoadAsTexture();
        }
    }
    
    void HandleClick()
    {
        // The popup is told the purchase started right after the request, before any result event.
        IAPOffers.Instance.PurchaseItem(m_offer);
        m_popup.HandlePurchaseStarted();
    }
    
    void HandleOnSuccessfulPurchaseMade(IAPOfferType offerType, IAPReceiptData receiptData)
    {
        // Compares against this row's offer, so purchases made through other rows are ignored.
        if(offerType == m_offer)
        {
            m_popup.HandlePurchaseSuccess();
        }
    }
    
    void HandleOnPurchaseFailure(IAPOfferType offerType, Dictionary<string, object> data)
    {
        if(offerType == m_offer)
        {
            m_popup.HandlePurchaseFailed();
        }
    }
    
    void HandleOnPurchaseCancelled(IAPOfferType offerType, Dictionary<string, object> data)
    {
        if(offerType == m_offer)
        {
            m_popup.HandlePurchaseCancelled();
        }
    }
}
