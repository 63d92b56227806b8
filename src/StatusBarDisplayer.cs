/*
 * Keeps a set of flags for the currency bars to show, and switches the gem and bean hierarchies to
 * match after every Show or Hide.
 */
using UnityEngine;

public class StatusBarDisplayer : Singleton<StatusBarDisplayer>
{
    [System.Flags]
    public enum ShowType
    {
        None = 0,
        Gems = 1,
        Beans = 2
    }

    [SerializeField] private GameObject m_gemsHierarchy;
    [SerializeField] private GameObject m_beansHierarchy;

    private ShowType m_showing = ShowType.None;

    public void Show(ShowType showType)
    {
        // The flags add up, so showing Beans while Gems is on keeps both, and Hide clears only the
        // bits it is given.
        m_showing |= showType;
        UpdateHierarchies();
    }

    public void Hide(ShowType showType)
    {
        m_showing &= ~showType;
        UpdateHierarchies();
    }

    private void UpdateHierarchies()
    {
        if (m_gemsHierarchy != null)
        {
            m_gemsHierarchy.SetActive((m_showing & ShowType.Gems) != 0);
        }
        if (m_beansHierarchy != null)
        {
            m_beansHierarchy.SetActive((m_showing & ShowType.Beans) != 0);
        }
    }
}
