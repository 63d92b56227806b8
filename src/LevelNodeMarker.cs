using UnityEngine;

// The place of one level's node on an area's map.
public class LevelNodeMarker : MonoBehaviour
{
}
