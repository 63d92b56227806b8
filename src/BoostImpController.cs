using UnityEngine;

// The pre-game popup's boost choice for the next attempt.
public class BoostImpController : MonoBehaviour
{
    // Optional.
    [SerializeField] private GameObject m_selectedBoostHierarchy;
    [SerializeField] private tk2dSprite m_selectedBoostSprite;

    private BoostData m_selectedBoost;

    public BoostData GetSelectedBoost()
    {
        return m_selectedBoost;
    }

    public void SelectBoost(BoostData boost)
    {
        m_selectedBoost = boost;
        UpdateDisplay();
    }

    // animate is for the display's animation (there is none yet).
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
