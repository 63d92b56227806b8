// Stand-in for the app store that in-app purchases go through: every purchase request comes back
// already complete and unpaid (failed), unless a test's own call to ApproveNextPurchase() lets the
// next one succeed. Nothing else (no key, setting or environment) can make a purchase succeed.
// Written for this project; no store's code.
using System;

public class AppStoreRequest
{
    public bool IsDone => true;
    public bool Succeeded { get; internal set; }
    public bool Cancelled { get; internal set; }
    public string Error { get; internal set; }
    public string Receipt { get; internal set; }
    public string TransactionId { get; internal set; }
}

public static class AppStore
{
    private static bool s_approveNext;
    private static bool s_cancelNext;

    // The currency the store's prices are in.
    public static string CurrencyCode => "USD";

    public static AppStoreRequest Purchase(string productId)
    {
        AppStoreRequest request = new AppStoreRequest { Error = "unpaid" };
        if (s_approveNext && !string.IsNullOrEmpty(productId))
        {
            s_approveNext = false;
            request.Succeeded = true;
            request.Error = null;
            request.TransactionId = Guid.NewGuid().ToString("N");
            request.Receipt = "receipt:" + productId + ":" + request.TransactionId;
        }
        else if (s_cancelNext)
        {
            s_cancelNext = false;
            request.Cancelled = true;
            request.Error = "cancelled";
        }
        return request;
    }

    // Tests only: the next Purchase succeeds, with a receipt and a unique transaction id.
    public static void ApproveNextPurchase()
    {
        s_approveNext = true;
    }

    // Tests: the next Purchase (unless approved) fails as cancelled by the player.
    public static void CancelNextPurchase()
    {
        s_cancelNext = true;
    }

    public static void Reset()
    {
        s_approveNext = false;
        s_cancelNext = false;
    }
}
