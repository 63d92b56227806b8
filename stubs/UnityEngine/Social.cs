// Stand-in for Unity's Social API (UnityEngine.Social), written for this project: the platform's
// achievements keep the progress reported to them; nothing is sent anywhere.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Social
    {
        internal static readonly List<(string id, double progress)> s_reported = new List<(string id, double progress)>();

        // Host/tests: the reports accepted since the last EngineHost.Reset, oldest first.
        public static IList<(string id, double progress)> Reported => s_reported.AsReadOnly();

        // progress is a percentage (100: earned). A report without an achievement id is refused.
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool accepted = !string.IsNullOrEmpty(achievementID);
            if (accepted)
            {
                s_reported.Add((achievementID, progress));
            }
            callback?.Invoke(accepted);
        }
    }
}
