// Stand-in for the WingroveAudio event-driven audio system: a plain recorder of the events posted
// to it (always there, not a scene object), no sound is played; written for this project, not the
// library's code.
using System.Collections.Generic;

namespace WingroveAudio
{
    public class WingroveRoot
    {
        private static readonly WingroveRoot s_instance = new WingroveRoot();
        private readonly List<string> m_postedEvents = new List<string>();

        public static WingroveRoot Instance
        {
            get { return s_instance; }
        }

        // Host/tests: the events posted since the last Reset, oldest first.
        public IList<string> PostedEvents
        {
            get { return m_postedEvents.AsReadOnly(); }
        }

        // A null or empty event name (an unset serialized field) is accepted and ignored.
        public void PostEvent(string eventName)
        {
            if (string.IsNullOrEmpty(eventName))
            {
                return;
            }
            m_postedEvents.Add(eventName);
        }

        public static void Reset()
        {
            s_instance.m_postedEvents.Clear();
        }
    }
}
