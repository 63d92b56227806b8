using System.Collections.Generic;
using UnityEngine;

// Keeps inactive instances of prefabs for reuse, filed by the prefab they came from.
public class PoolManager : Singleton<PoolManager>
{
    //------------------------------------------------------------------------
    private Dictionary<GameObject, List<GameObject>> m_pools = new Dictionary<GameObject, List<GameObject>>();

    // Every instance made here, live or pooled -> its prefab.
    private Dictionary<GameObject, GameObject> m_instancePrefabs = new Dictionary<GameObject, GameObject>();

    //------------------------------------------------------------------------
    // A pooled instance (its OnEnable runs again) or a new one; the caller places it.
    public GameObject Spawn(GameObject prefab)
    {
        if (prefab == null)
        {
            DebugLog.LogError("[PoolManager] Spawn - no prefab given");
            return null;
        }

        List<GameObject> pool;
        if (m_pools.TryGetValue(prefab, out pool) && pool.Count > 0)
        {
            GameObject pooled = pool[pool.Count - 1];
            pool.RemoveAt(pool.Count - 1);
            pooled.SetActive(true);
            return pooled;
        }

        GameObject instance = Instantiate(prefab);
        m_instancePrefabs[instance] = prefab;
        // A prefab kept inactive gives an inactive clone.
        instance.SetActive(true);
        return instance;
    }

    //------------------------------------------------------------------------
    // An object the pool did not make is only deactivated.
    public void ReturnToPool(GameObject instance)
    {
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
    // Destroys the pooled instances; those in use are pooled as usual when returned.
    public void ClearAllPools()
    {
        foreach (List<GameObject> pool in m_pools.Values)
        {
            for (int i = 0; i < pool.Count; ++i)
            {
                m_instancePrefabs.Remove(pool[i]);
                Destroy(pool[i]);
            }
        }
        m_pools.Clear();
    }

    //------------------------------------------------------------------------
}
