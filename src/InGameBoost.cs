/*
 * Drives one boost's button from its BoostData. Start sets the icon from the boost type's name and
 * the price label, and hooks the click. Each frame, the recharge overlay shows only while the
 * saved boost model reports more than zero time left. A click on a recharged boost starts cell
 * selection on InGameBoostController, asking for a second cell only for the Swapsie boost.
 * OnDestroy unhooks the click.
 */
using System;
using UnityEngine;

// A boost's button on the board's screen: its icon, its price and, while it recharges, the time
// left. A tap on a recharged boost starts choosing the cells it works on.
public class InGameBoost : MonoBehaviour
{
    [SerializeField] private BoostData m_boostData;
    [SerializeField] private tk2dUIItem m_button;
    [SerializeField] private tk2dSprite m_boostSprite;
    [SerializeField] private CostLabelDisplayController m_costLabel;
    [SerializeField] private GameObject m_rechargingHierarchy;
    [SerializeField] private tk2dTextMesh m_rechargeTimeText;

    public BoostData GetBoostData()
    {
        return m_boostData;
    }

    private void Start()
    {
        m_boostSprite.SetSprite(m_boostData.BoostType.ToString());
        m_costLabel.ShowCost(m_boostData.GetCost(), m_boostData.GetPurchaseCurrency());
        m_button.OnClick += HandleClick;
    }

    private void Update()
    {
        TimeSpan? left = GetRechargeTimeLeft();
        m_rechargingHierarchy.SetActive(left.HasValue);
        if (left.HasValue)
        {
            // Hours are whole total hours, so they can go past 23: 1 day, 2 h, 5 min and 9 s shows
            // as 26:05:09.
            m_rechargeTimeText.text = string.Format("{0:00}:{1:00}:{2:00}", (int)left.Value.TotalHours, left.Value.Minutes, left.Value.Seconds);
        }
    }

    // Null once recharged.
    private TimeSpan? GetRechargeTimeLeft()
    {
        TimeSpan? left = Singleton<SaveData>.Instance.BoostModel.TimeForBoostToFinishRecharging(m_boostData.GetBoostType());
        // A zero or negative time left counts as recharged, the same as no value.
        return left.HasValue && left.Value > TimeSpan.Zero ? left : null;
    }

    private void HandleClick()
    {
        if (!GetRechargeTimeLeft().HasValue)
        {
            Singleton<InGameBoostController>.Instance.BeginSpaceSelection(m_boostData.GetBoostType() == BoostType.Swapsie);
        }
    }

    public void TearDown()
    {
        StopAllCoroutines();
    }

    private void OnDestroy()
    {
        m_button.OnClick -= HandleClick;
    }
}
