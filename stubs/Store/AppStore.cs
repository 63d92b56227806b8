// Stand-in for the app store that in-app purchases go through: every purchase request comes back
// already complete and unpaid (failed), unless a test's own call to ApproveNextPurchase() lets the
// next one succeed. Nothing else (no key, setting or environment) can make a purchase succeed.
// Written for this project; no store's code.
using System;
using System.Collections.Generic;

public class AppStoreRequest
{
    public string ProductId { get; internal set; }
    public bool IsDone => true;
    public bool Succeeded { get; internal set; }
    public bool Cancelled { get; internal set; }
    public string Error { get; internal set; }
    public string Receipt { get; internal set; }
    public string TransactionId { get; internal set; }
}

public static class AppStore
{
    public const string UnpaidError = "unpaid";
    public const string CancelledError = "cancelled";

    private static readonly List<AppStoreRequest> s_requests = new List<AppStoreRequest>();
    private static bool s_approveNext;
    private static bool s_cancelNext;

    // The currency the store's prices are in.
    public static string CurrencyCode => "USD";

    // Host/tests: every request made, oldest first.
    public static IList<AppStoreRequest> Requests => s_requests.AsReadOnly();

    public static AppStoreRequest Purchase(string productId)
    {
        AppStoreRequest request = new AppStoreRequest { ProductId = productId, Error = UnpaidError };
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
            request.Error = CancelledError;
        }
        s_requests.Add(request);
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
        s_requests.Clear();
        s_approveNext = false;
        s_cancelNext = false;
    }
}
