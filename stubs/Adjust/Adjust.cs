// Stand-in for the Adjust attribution SDK (namespace com.adjust.sdk): records the start configs
// and the tracked events, sends nothing; written for this project, not the SDK's code.
using System.Collections.Generic;

namespace com.adjust.sdk
{
    public enum AdjustEnvironment
    {
        Sandbox,
        Production
    }

    public class AdjustConfig
    {
        public AdjustConfig(string appToken, AdjustEnvironment environment)
        {
            AppToken = appToken;
            Environment = environment;
        }

        public string AppToken { get; private set; }
        public AdjustEnvironment Environment { get; private set; }
    }

    public class AdjustEvent
    {
        public AdjustEvent(string eventToken)
        {
            EventToken = eventToken;
        }

        public string EventToken { get; private set; }
        public double? Revenue { get; private set; }
        public string Currency { get; private set; }
        public string Receipt { get; private set; }
        public string TransactionId { get; private set; }

        public void setRevenue(double amount, string currency)
        {
            Revenue = amount;
            Currency = currency;
        }

        public void setReceipt(string receipt, string transactionId)
        {
            Receipt = receipt;
            TransactionId = transactionId;
        }
    }

    public static class Adjust
    {
        private static readonly List<AdjustConfig> s_starts = new List<AdjustConfig>();
        private static readonly List<AdjustEvent> s_trackedEvents = new List<AdjustEvent>();

        // Host/tests: what start() and trackEvent() were given, oldest first.
        public static IList<AdjustConfig> Starts => s_starts.AsReadOnly();
        public static IList<AdjustEvent> TrackedEvents => s_trackedEvents.AsReadOnly();

        /// <summary>
        /// The Adjust SDK's start launches its tracking with this config; this stub only appends
        /// it, so repeated calls keep every config given.
        /// </summary>
        public static void start(AdjustConfig config)
        {
            s_starts.Add(config);
        }

        public static void trackEvent(AdjustEvent adjustEvent)
        {
            s_trackedEvents.Add(adjustEvent);
        }

        public static void Reset()
        {
            s_starts.Clear();
            s_trackedEvents.Clear();
        }
    }
}
