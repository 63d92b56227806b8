using UnityEngine;

/// <summary>
/// The pre-game popup's boost choice: holds the boost the player picked for the next attempt.
/// </summary>
public class BoostImpController : MonoBehaviour
{
    /// <summary>
    /// Shown while a boost is picked; optional.
    /// </summary>
    [SerializeField] private GameObject m_selectedBoostHierarchy;
    [SerializeField] private tk2dSprite m_selectedBoostSprite;

    private BoostData m_selectedBoost;

    /// <summary>
    /// The picked boost, or null when none is.
    /// </summary>
    public BoostData GetSelectedBoost()
    {
        return m_selectedBoost;
    }

    /// <summary>
    /// Picks the boost (null picks none); its icon is the sprite named after its BoostType.
    /// </summary>
    public void SelectBoost(BoostData boost)
    {
        m_selectedBoost = boost;
        UpdateDisplay();
    }

    /// <summary>
    /// Drops the picked boost. The display is updated only when updateDisplay is set; animate is
    /// for the display's animation (there is none yet).
    /// </summary>
    public void RemoveBoost(bool animate, bool updateDisplay)
    {
        m_selectedBoost = null;

        if (updateDisplay)
        {
            UpdateDisplay();
        }
    }

    private void UpdateDisplay()
    {
        if (m_selectedBoostHierarchy != null)
        {
            m_selectedBoostHierarchy.SetActive(m_selectedBoost != null);
        }
        if (m_selectedBoostSprite != null && m_selectedBoost != null)
        {
            m_selectedBoostSprite.SetSprite(m_selectedBoost.BoostType.ToString());
        }
    }
}
