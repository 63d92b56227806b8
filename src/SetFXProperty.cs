using UnityEngine;

/// <summary>
/// Sets the look of an effect from the values it is triggered with: tints its parts in the effect
/// colour and shows the associated value (e.g. the number of moves awarded).
/// </summary>
public class SetFXProperty : MonoBehaviour
{
    //------------------------------------------------------------------------
    public void SetProperties(BoardEffects.EffectColor fxColour, int associatedValue)
    {
        throw new System.NotImplementedException();
    }
    //------------------------------------------------------------------------
}
