// The store's receipt for a completed in-app purchase.
public class IAPReceiptData
{
    public string ReceiptInfo { get; private set; }
    public string TransactionIdentifier { get; private set; }

    public IAPReceiptData(string receiptInfo, string transactionIdentifier)
    {
        ReceiptInfo = receiptInfo;
        TransactionIdentifier = transactionIdentifier;
    }
}
