using UnityEngine;

/// <summary>
/// Marks, on an area's map, the place of one level's node (the map places the level nodes, the
/// scroller and the player's avatar on these).
/// </summary>
public class LevelNodeMarker : MonoBehaviour
{
}
