using UnityEngine;

// Spawns effects from the pool on their layer and triggers them from origin towards target.
public class EffectHelper : Singleton<EffectHelper>
{
    //------------------------------------------------------------------------
    public enum GameLayerType
    {
        GameLayer,
        UILayerNormal,
    }

    // The engine layer of each GameLayerType (so that the board's or the UI's camera draws it).
    [SerializeField]
    private int[] m_layers = { 0, 5 };

    //------------------------------------------------------------------------
    // A null target aims the effect at its origin. Returns the instance, null when nothing spawned.
    public GameObject SpawnFX(GameObject prefab, Transform origin, Transform target, BoardEffects.EffectColor fxColour, float time, GameLayerType layer, int associatedValue)
    {
        GameObject instance = Singleton<PoolManager>.Instance.Spawn(prefab);
        if (instance == null)
        {
            return null;
        }

        FXTrigger trigger = instance.GetComponentInChildren<FXTrigger>(true);
        if (trigger == null)
        {
            DebugLog.LogError("[EffectHelper] SpawnFX - " + prefab.name + " has no FXTrigger");
            Singleton<PoolManager>.Instance.ReturnToPool(instance);
            return null;
        }

        foreach (Transform t in instance.GetComponentsInChildren<Transform>(true))
        {
            t.gameObject.layer = m_layers[(int)layer];
        }
        instance.transform.position = origin.position;

        trigger.TriggerEffect(origin.position, target != null ? target.position : origin.position, time, fxColour, associatedValue);
        return instance;
    }
    //------------------------------------------------------------------------
}
