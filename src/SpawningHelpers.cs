/*
 * Instantiates a prefab and parents the clone, then sets its local transform either to identity or
 * to the prefab root's own local values.
 */
using UnityEngine;

public static class SpawningHelpers
{
    public static GameObject InstantiateUnderWithIdentityTransforms(GameObject prefab, Transform parent)
    {
        GameObject instance = Object.Instantiate(prefab);
        // Setting parent keeps the world pose, so the local values are overwritten right after.
        instance.transform.parent = parent;
        instance.transform.localPosition = Vector3.zero;
        instance.transform.localRotation = Quaternion.identity;
        instance.transform.localScale = Vector3.one;
        return instance;
    }

    public static GameObject InstantiateUnderWithPrefabTransforms(GameObject prefab, Transform parent)
    {
        GameObject instance = Object.Instantiate(prefab);
        // Copies the prefab root's local position, rotation and scale, so the clone sits under
        // parent as the prefab is laid out.
        instance.transform.parent = parent;
        instance.transform.localPosition = prefab.transform.localPosition;
        instance.transform.localRotation = prefab.transform.localRotation;
        instance.transform.localScale = prefab.transform.localScale;
        return instance;
    }
}
