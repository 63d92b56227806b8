/// <summary>
/// One tier of the out-of-moves offer: how many moves it gives and what it costs. The tiers are
/// listed in Configuration's MiscData and picked by the number of continues already used.
/// </summary>
[System.Serializable]
public class Continue
{
    public int m_numberOfMoves;
    public PurchaseCurrency m_purchaseCurrency;
    public int m_cost;
}
