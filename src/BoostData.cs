/*
 * Serialized description of one boost: its type and its price in one currency. BoostType and
 * GetBoostType return the same field.
 */
using UnityEngine;

[System.Serializable]
public class BoostData
{
    [SerializeField] private BoostType m_boostType;
    [SerializeField] private int m_cost;
    [SerializeField] private PurchaseCurrency m_purchaseCurrency;

    public BoostType BoostType
    {
        get { return m_boostType; }
    }

    public BoostType GetBoostType()
    {
        return m_boostType;
    }

    public int GetCost()
    {
        return m_cost;
    }

    public PurchaseCurrency GetPurchaseCurrency()
    {
        return m_purchaseCurrency;
    }
}
