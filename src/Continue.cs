// One tier of the out-of-moves offer (MiscData.Continues, picked by the continues used).
[System.Serializable]
public class Continue
{
    public int m_numberOfMoves;
    public PurchaseCurrency m_purchaseCurrency;
    public int m_cost;
}
