using UnityEngine;

/// <summary>
/// Spawns board and UI effects: takes an instance of the effect's prefab from the pool, places it
/// on the layer it is shown on and triggers it from the origin towards the target.
/// </summary>
public class EffectHelper : Singleton<EffectHelper>
{
    //------------------------------------------------------------------------
    /// <summary>
    /// The layer an effect is shown on: the board, or the normal UI layer (e.g. the moves counter
    /// behind a popup).
    /// </summary>
    public enum GameLayerType
    {
        GameLayer,
        UILayerNormal,
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Spawns the prefab from the pool on the given layer and calls its FXTrigger with the
    /// origin's position and the target's (the origin's when there is no target). Returns the
    /// spawned instance.
    /// </summary>
    public GameObject SpawnFX(GameObject prefab, Transform origin, Transform target, BoardEffects.EffectColor fxColour, float time, GameLayerType layer, int associatedValue)
    {
        throw new System.NotImplementedException();
    }
    //------------------------------------------------------------------------
}
