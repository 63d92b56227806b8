/*
 * Shows a price as a number and, when a currency sprite is set, the sprite for that currency.
 */
using UnityEngine;

public class CostLabelDisplayController : MonoBehaviour
{
    [SerializeField] private tk2dTextMesh m_amountText;
    // Optional.
    [SerializeField] private tk2dSprite m_currencySprite;
    [SerializeField] private string m_softCurrencySpriteName;
    [SerializeField] private string m_hardCurrencySpriteName;

    public void ShowCost(int amount, PurchaseCurrency currency)
    {
        // The n0 format uses the current culture's grouping with no decimals; 12345 becomes 12,345
        // under en-US.
        m_amountText.text = string.Format("{0:n0}", amount);
        m_amountText.Commit();

        if (m_currencySprite != null)
        {
            // Any currency other than HardCurrency uses the soft sprite. An empty name leaves the
            // sprite unchanged.
            string spriteName = currency == PurchaseCurrency.HardCurrency ? m_hardCurrencySpriteName : m_softCurrencySpriteName;
            if (!string.IsNullOrEmpty(spriteName))
            {
                m_currencySprite.SetSprite(spriteName);
            }
        }
    }
}
