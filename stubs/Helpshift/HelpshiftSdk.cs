// Stand-in for the Helpshift support SDK: records every call and the state it sets, shows nothing;
// written for this project, not the SDK's code.
using System.Collections.Generic;

namespace Helpshift
{
    public class HelpshiftSdk
    {
        private static readonly HelpshiftSdk s_instance = new HelpshiftSdk();
        private static readonly List<string> s_calls = new List<string>();
        private static readonly List<string> s_breadcrumbs = new List<string>();

        private HelpshiftSdk()
        {
        }

        public static HelpshiftSdk getInstance()
        {
            return s_instance;
        }

        // Host/tests: every call as "method" or "method argument", oldest first.
        public static IList<string> Calls => s_calls.AsReadOnly();

        // Host/tests: the breadcrumbs left since the last clearBreadCrumbs.
        public static IList<string> Breadcrumbs => s_breadcrumbs.AsReadOnly();

        // Host/tests: what getNotificationCount answers (0 by default).
        public static int NotificationCount { get; set; }

        public static string UserIdentifier { get; private set; }
        public static Dictionary<string, object> MetaData { get; private set; }

        public static void Reset()
        {
            s_calls.Clear();
            s_breadcrumbs.Clear();
            NotificationCount = 0;
            UserIdentifier = null;
            MetaData = null;
        }

        /// <summary>
        /// Only appId is recorded; apiKey, domainName and config are ignored and nothing is set up,
        /// whereas the real SDK uses them to connect the app to its support account.
        /// </summary>
        public void install(string apiKey, string domainName, string appId, Dictionary<string, object> config)
        {
            s_calls.Add("install " + appId);
        }

        public void leaveBreadCrumb(string breadCrumb)
        {
            s_calls.Add("leaveBreadCrumb " + breadCrumb);
            s_breadcrumbs.Add(breadCrumb);
        }

        public void clearBreadCrumbs()
        {
            s_calls.Add("clearBreadCrumbs");
            s_breadcrumbs.Clear();
        }

        public void setUserIdentifier(string userIdentifier)
        {
            s_calls.Add("setUserIdentifier " + userIdentifier);
            UserIdentifier = userIdentifier;
        }

        public void updateMetaData(Dictionary<string, object> metaData)
        {
            s_calls.Add("updateMetaData");
            MetaData = metaData;
        }

        public void showFAQs(Dictionary<string, object> config)
        {
            s_calls.Add("showFAQs");
        }

        public void showConversation(Dictionary<string, object> config)
        {
            s_calls.Add("showConversation");
        }

        public void showFAQSection(string sectionPublishId, Dictionary<string, object> config)
        {
            s_calls.Add("showFAQSection " + sectionPublishId);
        }

        public void showSingleFAQWithMeta(string questionPublishId, Dictionary<string, object> config)
        {
            s_calls.Add("showSingleFAQWithMeta " + questionPublishId);
        }

        public int getNotificationCount(bool isAsync)
        {
            s_calls.Add("getNotificationCount");
            return NotificationCount;
        }
    }
}
