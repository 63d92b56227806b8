using UnityEngine;

// The pre-game popup's boost choice for the next attempt.
public class BoostImpController : MonoBehaviour
{
    private BoostData m_selectedBoost;

    public BoostData GetSelectedBoost()
    {
        return m_selectedBoost;
    }

    // Called by the pre-game popup's boost buttons (UI this project lacks).
    public void SelectBoost(BoostData boost)
    {
        m_selectedBoost = boost;
    }

    // animate and updateDisplay are for a display of the choice (there is none).
    public void RemoveBoost(bool animate, bool updateDisplay)
    {
        m_selectedBoost = null;
    }
}
