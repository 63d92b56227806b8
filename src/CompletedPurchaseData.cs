// What a finished purchase sequence took from the wallet.
public class CompletedPurchaseData
{
    private int m_beansCharged;
    private int m_gemsCharged;

    public int BeansCharged
    {
        get { return m_beansCharged; }
        set { m_beansCharged = value; }
    }

    public int GemsCharged
    {
        get { return m_gemsCharged; }
        set { m_gemsCharged = value; }
    }
}
