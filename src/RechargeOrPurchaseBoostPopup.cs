/*
 * Shows a boost that is still recharging, with a live countdown and a button to buy it now. Setup
 * stores the boost and wires the purchase button; Update refreshes the remaining time every frame
 * and closes the popup once recharging ends.
 */
using UnityEngine;
using System;
using ZalviZo;

//
// @description    Displays a popup when a user wants to use a booster that has not recharged.
//
public class RechargeOrPurchaseBoostPopup : MonoBehaviour
{
    [NamedText][SerializeField] private string m_descriptionNamedTextKey;
    [SerializeField] UIPopUp m_popup;
    [SerializeField] tk2dSprite m_boostSprite;
    [SerializeField] tk2dTextMesh m_textMesh;
    [SerializeField] tk2dUIItem m_purchaseButton;
    [SerializeField] CostLabelDisplayController m_costLabel;

    private InGameBoost m_boost;

    /// <summary>
    /// The popup is dismissed before purchaseCallback runs, so the callback sees it already
    /// closing.
    /// </summary>
    public void Setup(InGameBoost boost, System.Action purchaseCallback)
    {
        m_boost = boost;
        BoostData data = m_boost.GetBoostData();

        m_costLabel.ShowCost(data.GetCost(), data.GetPurchaseCurrency());

        m_purchaseButton.OnClick += delegate
        {
            m_popup.DismissPopup();
            purchaseCallback();
        };

        // The sprite name is the enum name of the boost type.
        m_boostSprite.SetSprite(data.BoostType.ToString());
    }

    void Update()
    {
        // m_boost stays null until Setup runs, so no countdown runs before then.
        if (m_boost != null)
        {
            BoostData data = m_boost.GetBoostData();
            TimeSpan? timeForBoostToRecharge = Singleton<SaveData>.Instance.BoostModel.TimeForBoostToFinishRecharging(data.GetBoostType());

            // A missing value counts the same as zero time left and closes the popup.
            if (timeForBoostToRecharge.HasValue && timeForBoostToRecharge.Value.TotalSeconds > 0)
            {
                string descriptionText =
                    Singleton<LanguageProvider>.Instance.GetNamedTextImmediate(m_descriptionNamedTextKey);
                // Hours ignores whole days. Example: 1 hour 5 minutes 30 seconds fills the
                // placeholders with 1, 5 and 30.
                m_textMesh.text = String.Format(descriptionText,
                                             timeForBoostToRecharge.Value.Hours,
                                             timeForBoostToRecharge.Value.Minutes,
                                             timeForBoostToRecharge.Value.Seconds);
            }
            else
            {
                // Cleared before dismissing so the dismiss runs only once, even if Update is
                // called again.
                m_boost = null;
                m_popup.DismissPopup();
            }
        }
    }
}
