using System;
using System.Collections.Generic;

/// <summary>
/// The shop's items and time-limited offers, and which offer to show.
/// </summary>
public class ShopDataProvider : Singleton<ShopDataProvider>
{
    private List<ShopItemPack> m_shopItems = new List<ShopItemPack>();

    /// <summary>
    /// Replaces the shop's items, regular ones and offers alike (null clears them).
    /// </summary>
    public void SetShopItems(IEnumerable<ShopItemPack> shopItems)
    {
        m_shopItems = shopItems != null ? new List<ShopItemPack>(shopItems) : new List<ShopItemPack>();
    }

    public List<ShopItemPack> GetShopItems()
    {
        return m_shopItems;
    }

    /// <summary>
    /// The offer to show on the map now, or null when there is none.
    /// </summary>
    public ShopItemPack GetFirstEligibleOffer()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// The regular item that the offer stands in for, or null when it names none or none is
    /// found.
    /// </summary>
    public ShopItemPack GetShopItemForOffer(ShopItemPack offer)
    {
        if (offer == null || string.IsNullOrEmpty(offer.ReplacesShopItemID))
        {
            return null;
        }

        foreach (ShopItemPack item in m_shopItems)
        {
            if (item != offer && !item.IsOffer && item.ID == offer.ReplacesShopItemID)
            {
                return item;
            }
        }
        return null;
    }
}
