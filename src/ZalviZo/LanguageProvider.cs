/*
 * Looks a name up in a dictionary that GetTable fills from the serialized entries on the first
 * lookup and reuses afterwards; a null name returns null before any lookup is made.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZalviZo
{
    // Named texts in the player's language; a missing name gives the name itself (and a warning).
    public class LanguageProvider : Singleton<LanguageProvider>
    {
        [Serializable]
        public class NamedTextEntry
        {
            [SerializeField]
            public string m_name;

            [SerializeField]
            public string m_text;
        }

        [SerializeField]
        private NamedTextEntry[] m_namedTexts;

        private Dictionary<string, string> m_table;

        public string GetNamedTextImmediate(string name)
        {
            if (name == null)
            {
                return null;
            }

            string text;
            if (GetTable().TryGetValue(name, out text))
            {
                return text;
            }

            DebugLog.LogWarning("[LanguageProvider] No named text for " + name);
            return name;
        }

        private Dictionary<string, string> GetTable()
        {
            // Built only once, so entries changed after the first lookup are not seen.
            if (m_table == null)
            {
                m_table = new Dictionary<string, string>();
                // A null entry array leaves the table empty rather than throwing.
                foreach (NamedTextEntry entry in m_namedTexts ?? new NamedTextEntry[0])
                {
                    // Assigning by key rather than with Add means a duplicate name keeps the later
                    // entry's text instead of throwing.
                    m_table[entry.m_name] = entry.m_text;
                }
            }
            return m_table;
        }
    }
}
