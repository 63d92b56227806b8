using UnityEngine;

public static class PurchaseUtils
{
    // Rounded whole percent of the regular price (100 against 75 gives 25); a free regular item gives 0.
    public static int GetPercentageDiscount(ShopItemPack regularItem, ShopItemPack offerItem)
    {
        if (regularItem.Cost <= 0)
        {
            return 0;
        }

        return Mathf.RoundToInt((regularItem.Cost - offerItem.Cost) * 100f / regularItem.Cost);
    }
}
