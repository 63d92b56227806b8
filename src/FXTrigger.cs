/*
 * Common entry point each effect overrides to play between two points with a colour and value.
 */
using UnityEngine;

public abstract class FXTrigger : MonoBehaviour
{
    // Pure virtual
    public abstract void TriggerEffect(Vector3 origin, Vector3 target, float time, BoardEffects.EffectColor fxColour, int associatedValue);
}
