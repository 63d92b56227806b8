using UnityEngine;

/// <summary>
/// The winter special combination's spinner. A tutorial can fix the result of its next spin.
/// </summary>
public class WinterSpecialComboReaction : MonoBehaviour
{
    /// <summary>
    /// When set, the next spin lands on s_forceNextSpinIndex instead of a random result; the
    /// spin that uses it clears it.
    /// </summary>
    public static bool s_forceNextSpin;

    public static int s_forceNextSpinIndex;
}
