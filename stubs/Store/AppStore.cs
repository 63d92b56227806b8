// Stand-in for the app store that in-app purchases go through: every purchase request comes back
// already complete and unpaid (failed), unless a test's own call to ApproveNextPurchase() lets the
// next one succeed. Nothing else (no key, setting or environment) can make a purchase succeed.
// Written for this project; no store's code.
using System;
using System.Collections.Generic;

public class AppStoreRequest
{
    internal AppStoreRequest(string productId)
    {
        ProductId = productId;
        IsDone = true;
    }

    public string ProductId { get; private set; }
    public bool IsDone { get; private set; }
    public bool Succeeded { get; internal set; }
    public bool Cancelled { get; internal set; }
    public string Error { get; internal set; }
    public string Receipt { get; internal set; }
    public string TransactionId { get; internal set; }
}

public static class AppStore
{
    public const string UnpaidError = "unpaid";

    private static readonly List<AppStoreRequest> s_requests = new List<AppStoreRequest>();
    public const string CancelledError = "cancelled";

    private static bool s_approveNext;
    private static bool s_cancelNext;
    private static int s_transactionCount;

    // The currency the store's prices are in.
    public static string CurrencyCode
    {
        get { return "USD"; }
    }

    public static AppStoreRequest Purchase(string productId)
    {
        AppStoreRequest request = new AppStoreRequest(productId);
        if (s_approveNext && !string.IsNullOrEmpty(productId))
        {
            s_approveNext = false;
            s_transactionCount++;
            request.Succeeded = true;
            request.TransactionId = "T" + s_transactionCount.ToString("D6") + "-" + Guid.NewGuid().ToString("N");
            request.Receipt = "receipt:" + productId + ":" + request.TransactionId;
        }
        else if (s_cancelNext)
        {
            s_cancelNext = false;
            request.Cancelled = true;
            request.Error = CancelledError;
        }
        else
        {
            request.Error = UnpaidError;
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

    // Host/tests: every request made, oldest first.
    public static IList<AppStoreRequest> Requests
    {
        get { return s_requests.AsReadOnly(); }
    }

    public static void Reset()
    {
        s_requests.Clear();
        s_approveNext = false;
        s_cancelNext = false;
    }
}
