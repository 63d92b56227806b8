using UnityEngine;

// Shows a server credit on its message: the text, the amount and the currency's icon.
public class ServerCreditorMessageHelper : MonoBehaviour
{
    [SerializeField]
    private tk2dTextMesh m_messageText;

    [SerializeField]
    private tk2dTextMesh m_valueText;

    [SerializeField]
    private GameObject m_softCurrencyIcon;

    [SerializeField]
    private GameObject m_hardCurrencyIcon;

    public void Setup(string text, int value, PurchaseCurrency currency)
    {
        m_messageText.text = text;
        m_valueText.text = value.ToString("n0");
        m_softCurrencyIcon.SetActive(currency == PurchaseCurrency.SoftCurrency);
        m_hardCurrencyIcon.SetActive(currency == PurchaseCurrency.HardCurrency);
    }
}
