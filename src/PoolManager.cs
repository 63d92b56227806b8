using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps inactive instances of prefabs for reuse. Spawn hands out a pooled instance of a prefab
/// (or a new one when none is free), ReturnToPool deactivates an instance and files it under the
/// prefab it came from, and ClearAllPools destroys every pooled instance.
/// </summary>
public class PoolManager : Singleton<PoolManager>
{
    //------------------------------------------------------------------------
    // Inactive instances ready for reuse, by the prefab they were made from.
    private Dictionary<GameObject, List<GameObject>> m_pools = new Dictionary<GameObject, List<GameObject>>();

    // Every instance this manager made, live or pooled, and the prefab it was made from.
    private Dictionary<GameObject, GameObject> m_instancePrefabs = new Dictionary<GameObject, GameObject>();

    //------------------------------------------------------------------------
    /// <summary>
    /// Returns an active instance of the prefab: a pooled one if any is free, else a new one.
    /// Activating a pooled instance fires its OnEnable again. The instance keeps the parent and
    /// position it had in the pool, so the caller places it.
    /// </summary>
    public GameObject Spawn(GameObject prefab)
    {
        if (prefab == null)
        {
            DebugLog.LogError("[PoolManager] Spawn - no prefab given");
            return null;
        }

        List<GameObject> pool;
        if (m_pools.TryGetValue(prefab, out pool))
        {
            // Pooled instances can be destroyed behind our back (e.g. with a parent they were
            // moved under), so those are skipped and forgotten.
            while (pool.Count > 0)
            {
                GameObject pooled = pool[pool.Count - 1];
                pool.RemoveAt(pool.Count - 1);

                if (pooled != null)
                {
                    pooled.SetActive(true);
                    return pooled;
                }
                m_instancePrefabs.Remove(pooled);
            }
        }

        GameObject instance = (GameObject)Instantiate(prefab);
        m_instancePrefabs[instance] = prefab;
        // A prefab kept inactive gives an inactive clone.
        instance.SetActive(true);
        return instance;
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Deactivates the instance and files it under its prefab, under this manager's transform.
    /// An object that this manager did not make is only deactivated.
    /// </summary>
    public void ReturnToPool(GameObject instance)
    {
        if (instance == null)
        {
            return;
        }

        instance.SetActive(false);

        GameObject prefab;
        if (!m_instancePrefabs.TryGetValue(instance, out prefab))
        {
            DebugLog.LogWarning("[PoolManager] ReturnToPool - " + instance.name + " was not spawned by the pool, it is only deactivated");
            return;
        }

        instance.transform.parent = transform;

        List<GameObject> pool;
        if (!m_pools.TryGetValue(prefab, out pool))
        {
            pool = new List<GameObject>();
            m_pools[prefab] = pool;
        }

        // Returning an instance twice files it once.
        if (!pool.Contains(instance))
        {
            pool.Add(instance);
        }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Destroys every pooled (inactive) instance. Instances in use are left alone and go back to
    /// the pool as usual when they are returned.
    /// </summary>
    public void ClearAllPools()
    {
        foreach (List<GameObject> pool in m_pools.Values)
        {
            for (int i = 0; i < pool.Count; ++i)
            {
                GameObject pooled = pool[i];
                m_instancePrefabs.Remove(pooled);
                if (pooled != null)
                {
                    Destroy(pooled);
                }
            }
        }
        m_pools.Clear();

        // Forget instances that were destroyed while in use.
        List<GameObject> destroyed = new List<GameObject>();
        foreach (GameObject instance in m_instancePrefabs.Keys)
        {
            if (instance == null)
            {
                destroyed.Add(instance);
            }
        }
        for (int i = 0; i < destroyed.Count; ++i)
        {
            m_instancePrefabs.Remove(destroyed[i]);
        }
    }

    //------------------------------------------------------------------------
}
