using UnityEngine;

// The winter special combination's spinner. A tutorial can fix the result of its next spin.
public class WinterSpecialComboReaction : MonoBehaviour
{
    // When set, the next spin lands on s_forceNextSpinIndex; the spin that uses it clears it.
    public static bool s_forceNextSpin;

    public static int s_forceNextSpinIndex;
}
