using UnityEngine;

/// <summary>
/// Sums about prices.
/// </summary>
public static class PurchaseUtils
{
    /// <summary>
    /// How much cheaper the offer is than the regular item, in whole percent of the regular price
    /// (rounded). For example 100 against 75 gives 25. A regular price of zero or less gives 0.
    /// </summary>
    public static int GetPercentageDiscount(ShopItemPack regularItem, ShopItemPack offerItem)
    {
        if (regularItem.Cost <= 0)
        {
            return 0;
        }

        return Mathf.RoundToInt((regularItem.Cost - offerItem.Cost) * 100f / regularItem.Cost);
    }
}
