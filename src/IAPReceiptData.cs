// The store's receipt for a completed in-app purchase.
public class IAPReceiptData
{
    private readonly string m_receiptInfo;
    private readonly string m_transactionIdentifier;

    /// <summary>
    /// Both strings are stored as given, unchecked and possibly null. The readonly fields and the
    /// lack of setters mean the values never change afterwards.
    /// </summary>
    public IAPReceiptData(string receiptInfo, string transactionIdentifier)
    {
        m_receiptInfo = receiptInfo;
        m_transactionIdentifier = transactionIdentifier;
    }

    public string ReceiptInfo
    {
        get { return m_receiptInfo; }
    }

    public string TransactionIdentifier
    {
        get { return m_transactionIdentifier; }
    }
}
