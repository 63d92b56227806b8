/*
 * Component that only exposes its serialized friend display prefab.
 */
using UnityEngine;

public class MiniMapFriendNode : MonoBehaviour
{
    [SerializeField]
    private GameObject m_friendDisplayPrefab;

    public GameObject GetPrefab()
    {
        return m_friendDisplayPrefab;
    }
}
