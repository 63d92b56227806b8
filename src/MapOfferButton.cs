/*
 * Shows a map button for the first eligible shop offer, which Update polls every frame. When the
 * eligible offer changes, the previous textures are released and DisplayOffer loads the icon. It
 * also loads a discount banner when the offer has a matching regular shop item and asks for the
 * banner. The countdown text is rewritten every frame, and a click opens the offer popup for the
 * current offer.
 */
using UnityEngine;
using ZalviZo;

public class MapOfferButton : MonoBehaviour
{
    [SerializeField]
    private GameObject m_hierarchy;

    [SerializeField]
    private tk2dUIItem m_uiItem;

    [SerializeField]
    private Renderer m_iconSprite;

    [SerializeField]
    private tk2dTextMesh m_offerCountdown;

    [SerializeField]
    private GameObject m_discountBannerHierarchy;

    [SerializeField]
    private tk2dTextMesh m_discountBannerText;

    [SerializeField]
    private Renderer m_discountBannerSprite;

    [SerializeField]
    private GameObject m_offerPopupPrefab;

    /// <summary>
    /// Compared by reference in Update, so any different instance returned by the provider triggers
    /// a texture reload.
    /// </summary>
    private ShopItemPack m_currentOfferItem;
    /// <summary>
    /// Regular shop item the offer stands in for, used as the price baseline for the discount; when
    /// it is null the banner is hidden.
    /// </summary>
    private ShopItemPack m_shopItemToReplace;

    private DownloadableAsset m_loadedDiscountBanner;
    /// <summary>
    /// Load handles kept so the textures can be deregistered when the offer changes or the button
    /// is destroyed.
    /// </summary>
    private DownloadableAsset m_loadedTexture;

    private void Start()
    {
        // Removed again in OnDestroy.
        m_uiItem.OnClick += HandlePurchaseButtonClicked;
    }

    private void Update()
    {
        // Polling every frame lets the button appear or hide as soon as offer eligibility changes.
        ShopItemPack offerItem = Singleton<ShopDataProvider>.Instance.GetFirstEligibleOffer();

        if(offerItem != null)
        {
            m_hierarchy.SetActive(true);

            // check for refresh
            if(offerItem != m_currentOfferItem)
            {
                // Release the previous offer's textures before loading those of the new one.
                ClearLoadedTextures();
                DisplayOffer(offerItem);
            }

            // Runs after any refresh above, so m_currentOfferItem is the offer just fetched; the
            // HOURS_DISPLAY_CUTOFF setting is read with .Value and must exist.
            m_offerCountdown.text = TimeUtils.GetFormattedTimeStringForOffers(m_currentOfferItem.GetOfferTimeRemaining(), Singleton<AppConfiguration>.Instance.GetConfigurationInteger("HOURS_DISPLAY_CUTOFF").Value, false);
        }
        else
        {
            m_hierarchy.SetActive(false);
        }
    }

    public void DisplayOffer(ShopItemPack offerItem)
    {
        m_hierarchy.SetActive(true);
        m_currentOfferItem = offerItem;
        m_shopItemToReplace = Singleton<ShopDataProvider>.Instance.GetShopItemForOffer(m_currentOfferItem);

        if(!string.IsNullOrEmpty(m_currentOfferItem.OfferButtonTextureID))
        {
            // With no texture ID the icon sprite keeps whatever it last showed.
            AssetCatalogueUtils.UpdateSpriteWithLoadedTexture(m_iconSprite, m_currentOfferItem.OfferButtonTextureID, true, out m_loadedTexture);    
        }

        // Update discount banner if conditions are met
        if(m_shopItemToReplace != null && m_currentOfferItem.ShowOfferDiscountBanner)
        {
            m_discountBannerHierarchy.SetActive(true);

            int discountPercent = PurchaseUtils.GetPercentageDiscount(m_shopItemToReplace, m_currentOfferItem);
            // The localized text is a format string that receives the percentage as {0}, so "{0}%
            // OFF" with 25 becomes "25% OFF".
            m_discountBannerText.text = string.Format(Singleton<LanguageProvider>.Instance.GetNamedTextImmediate(m_currentOfferItem.DiscountOfferBannerText), discountPercent);
            AssetCatalogueUtils.UpdateSpriteWithLoadedTexture(m_discountBannerSprite, m_currentOfferItem.DiscountOfferBannerTextureID, true, out m_loadedDiscountBanner);
        }
        else
        {
            m_discountBannerHierarchy.SetActive(false);
        }
    }

    private void HandlePurchaseButtonClicked()
    {
        ShopPopupData shopPopupData = new ShopPopupData();
        shopPopupData.m_shopItem = m_currentOfferItem;
        // Source tag carried into the popup data to mark where the purchase flow started.
        shopPopupData.m_analyticsSource = "OFFER_BUTTON";

        Singleton<AmplitudeAnalytics>.Instance.OnClickOfferButton();

        // Show the offer screen
        Singleton<UIPopupManager>.Instance.DisplayPopup(m_offerPopupPrefab, shopPopupData);
    }

    private void ClearLoadedTextures()
    {
        if(m_loadedTexture != null)
        {
            // Each handle is checked on its own because the banner or the icon may never have been
            // loaded.
            m_loadedTexture.DeRegisterLoadAsTexture();
        }
        
        if(m_loadedDiscountBanner != null)
        {
            m_loadedDiscountBanner.DeRegisterLoadAsTexture();
        }
    }

    private void OnDestroy()
    {
        ClearLoadedTextures();

        m_uiItem.OnClick -= HandlePurchaseButtonClicked;
    }
}
