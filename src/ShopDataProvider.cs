using System.Collections.Generic;
using UnityEngine;

// The shop's items and time-limited offers, and which offer to show.
public class ShopDataProvider : Singleton<ShopDataProvider>
{
    // Regular items and offers alike.
    [SerializeField] private List<ShopItemPack> m_shopItems = new List<ShopItemPack>();

    // The offer to show on the map now: eligible, running and not all owned; null when none is.
    public ShopItemPack GetFirstEligibleOffer()
    {
        return m_shopItems.Find(item => item.IsOffer && item.GetIsEligible() && !item.GetDoesPlayerOwnAllNonconsumablesFromThisPack());
    }

    // The regular item that the offer stands in for, or null.
    public ShopItemPack GetShopItemForOffer(ShopItemPack offer)
    {
        if (offer == null || string.IsNullOrEmpty(offer.ReplacesShopItemID))
        {
            return null;
        }
        return m_shopItems.Find(item => item != offer && !item.IsOffer && item.ID == offer.ReplacesShopItemID);
    }
}
