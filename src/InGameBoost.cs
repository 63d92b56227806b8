using UnityEngine;

/// <summary>
/// A boost's button on the board's screen, holding the boost's settings.
/// </summary>
public class InGameBoost : MonoBehaviour
{
    [SerializeField] private BoostData m_boostData;

    public BoostData GetBoostData()
    {
        return m_boostData;
    }

    /// <summary>
    /// Called when the board is torn down at the end of a round: stops whatever the boost was
    /// still running.
    /// </summary>
    public void TearDown()
    {
        StopAllCoroutines();
    }
}
