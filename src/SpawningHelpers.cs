using UnityEngine;

/// <summary>
/// Makes instances of prefabs under a parent.
/// </summary>
public static class SpawningHelpers
{
    /// <summary>
    /// An instance under the parent at its local origin, unrotated and at scale one.
    /// </summary>
    public static GameObject InstantiateUnderWithIdentityTransforms(GameObject prefab, Transform parent)
    {
        GameObject instance = (GameObject)Object.Instantiate(prefab);
        instance.transform.parent = parent;
        instance.transform.localPosition = Vector3.zero;
        instance.transform.localRotation = Quaternion.identity;
        instance.transform.localScale = Vector3.one;
        return instance;
    }

    /// <summary>
    /// An instance under the parent with the prefab's own local position, rotation and scale.
    /// </summary>
    public static GameObject InstantiateUnderWithPrefabTransforms(GameObject prefab, Transform parent)
    {
        GameObject instance = (GameObject)Object.Instantiate(prefab);
        instance.transform.parent = parent;
        instance.transform.localPosition = prefab.transform.localPosition;
        instance.transform.localRotation = prefab.transform.localRotation;
        instance.transform.localScale = prefab.transform.localScale;
        return instance;
    }
}
