using System;
using UnityEngine;

/// <summary>
/// One time-limited offer's panel in the offer popup: its contents, price and buy button.
/// </summary>
public class OfferDetailDisplay : MonoBehaviour
{
    /// <summary>
    /// Shows the pack; popupPrefab is the prefab of the popup that shows it, analyticsSource
    /// names where the player opened it from.
    /// </summary>
    public void Initialise(ShopItemPack shopItem, GameObject popupPrefab, string analyticsSource)
    {
        throw new NotImplementedException();
    }
}
