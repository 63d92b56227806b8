/*
 * Shows the amount of currency the player just received, with a title that depends on the currency
 * type, and dismisses itself when tapped. SetUp fills in the content and Start wires the tap.
 */
using System.Collections;
using System.Collections.Generic;
using ZalviZo;
using UnityEngine;

//
// @description    Displays a popup when a user obtains currency.
//
public class ReceivedCurrencyPopup : MonoBehaviour
{
    [SerializeField] private UIPopUp m_popup;
    [SerializeField] private tk2dTextMesh m_titleTextMesh;
    [NamedText][SerializeField] private string m_namedTextTitleGems;
    [NamedText][SerializeField] private string m_namedTextTitleBeans;

    [SerializeField] private tk2dUIItem m_uiItem;
    [SerializeField] private float m_delayToDismiss;
    [SerializeField] private CostLabelDisplayController m_costDisplayReceived;

    /// <summary>
    /// HardCurrency uses the gems title; any other currency falls through to the beans title.
    /// </summary>
    public void SetUp(PurchaseCurrency currencyType, int currencyAmount)
    {
        m_costDisplayReceived.ShowCost(currencyAmount, currencyType);

        // Update the title
        m_titleTextMesh.text = currencyType == PurchaseCurrency.HardCurrency
            ? Singleton<LanguageProvider>.Instance.GetNamedTextImmediate(m_namedTextTitleGems)
            : Singleton<LanguageProvider>.Instance.GetNamedTextImmediate(m_namedTextTitleBeans);
    }

    private void Start()
    {
        // The handler is an anonymous lambda, so it cannot be unsubscribed by reference later.
        m_uiItem.OnClick += () =>
        {
            StartCoroutine(HandleClick());
        };
    }

    /// <summary>
    /// Dismisses at once, then waits one frame before the coroutine ends.
    /// </summary>
    private IEnumerator HandleClick()
    {
        m_popup.DismissPopup();
        yield return null;
    }
}
