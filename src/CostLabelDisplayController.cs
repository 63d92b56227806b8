using UnityEngine;

/// <summary>
/// A price label: the amount on a text mesh and the currency's icon on a sprite.
/// </summary>
public class CostLabelDisplayController : MonoBehaviour
{
    [SerializeField] private tk2dTextMesh m_amountText;
    /// <summary>
    /// Optional; when set it shows the sprite of the currency.
    /// </summary>
    [SerializeField] private tk2dSprite m_currencySprite;
    [SerializeField] private string m_softCurrencySpriteName;
    [SerializeField] private string m_hardCurrencySpriteName;

    public void ShowCost(int amount, PurchaseCurrency currency)
    {
        // Thousands are grouped, so 1500 shows as "1,500" in an en-US culture.
        m_amountText.text = string.Format("{0:n0}", amount);
        m_amountText.Commit();

        if (m_currencySprite != null)
        {
            string spriteName = currency == PurchaseCurrency.HardCurrency ? m_hardCurrencySpriteName : m_softCurrencySpriteName;
            if (!string.IsNullOrEmpty(spriteName))
            {
                m_currencySprite.SetSprite(spriteName);
            }
        }
    }
}
