// Stand-in for the WingroveAudio event-driven audio system: a plain recorder of the events posted
// to it (always there, not a scene object), no sound is played; written for this project, not the
// library's code.
using System.Collections.Generic;

namespace WingroveAudio
{
    public class WingroveRoot
    {
        private readonly List<string> m_postedEvents = new List<string>();

        public static WingroveRoot Instance { get; } = new WingroveRoot();

        // Host/tests: the events posted since the last Reset, oldest first.
        public IList<string> PostedEvents => m_postedEvents.AsReadOnly();

        // A null or empty event name (an unset serialized field) is ignored.
        public void PostEvent(string eventName)
        {
            if (!string.IsNullOrEmpty(eventName))
            {
                m_postedEvents.Add(eventName);
            }
        }

        public static void Reset()
        {
            Instance.m_postedEvents.Clear();
        }
    }
}
