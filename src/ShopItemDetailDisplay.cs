using UnityEngine;
using ZalviZo;

// A shop item's panel in the shop popup: its name, description, price and buy button.
public class ShopItemDetailDisplay : MonoBehaviour
{
    [SerializeField] private tk2dTextMesh m_nameText;
    [SerializeField] private tk2dTextMesh m_descriptionText;
    [SerializeField] private CostLabelDisplayController m_costLabel;
    [SerializeField] private tk2dUIItem m_buyButton;

    protected ShopItemPack m_shopItem;

    // popupPrefab is the prefab of the popup that shows it, analyticsSource where it was opened from.
    public void Initialise(ShopItemPack shopItem, GameObject popupPrefab, string analyticsSource)
    {
        m_shopItem = shopItem;
        m_nameText.text = Singleton<LanguageProvider>.Instance.GetNamedTextImmediate(shopItem.NameText);
        m_descriptionText.text = Singleton<LanguageProvider>.Instance.GetNamedTextImmediate(shopItem.DescriptionText);
        m_costLabel.ShowCost(shopItem.Cost, shopItem.CurrencyType);
        m_buyButton.OnClick -= HandleBuyClicked;
        m_buyButton.OnClick += HandleBuyClicked;
    }

    private void HandleBuyClicked()
    {
        Singleton<PurchaseSequenceController>.Instance.BeginPurchaseSequence(m_shopItem, m_shopItem.CurrencyType, m_shopItem.Cost, HandlePurchaseSuccess, null);
    }

    // The pack's upgrades are the player's from now on; the popup closes.
    private void HandlePurchaseSuccess(CompletedPurchaseData data)
    {
        if (m_shopItem.NonConsumableItems != null)
        {
            foreach (NonConsumableItem item in m_shopItem.NonConsumableItems)
            {
                item.AwardNonConsumableItem();
            }
        }
        Singleton<SaveData>.Instance.SaveModels(SaveData.SaveType.SyncUpToServer, false);
        Singleton<UIPopupManager>.Instance.DismissCurrentPopup();
    }
}
