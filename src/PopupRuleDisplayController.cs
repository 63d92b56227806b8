using System;
using UnityEngine;

// Shows the popups whose display rules hold at a moment of the game.
public class PopupRuleDisplayController : Singleton<PopupRuleDisplayController>
{
    [Serializable]
    public class PopupRule
    {
        public GameEventType m_gameEvent;
        public GameObject m_popupPrefab;
        // All must be valid (none: always).
        public EligibilityCondition[] m_conditions;
    }

    [SerializeField]
    private PopupRule[] m_popupRules;

    // Queues every popup whose rules hold for the event; true if any was queued.
    public bool TryShowPopup(GameEventType gameEventType)
    {
        bool shown = false;
        foreach (PopupRule rule in m_popupRules ?? new PopupRule[0])
        {
            if (rule.m_gameEvent == gameEventType && Array.TrueForAll(rule.m_conditions ?? new EligibilityCondition[0], c => c.GetIsValid()))
            {
                Singleton<UIPopupManager>.Instance.DisplayPopup(rule.m_popupPrefab);
                shown = true;
            }
        }
        return shown;
    }
}
