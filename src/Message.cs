using UnityEngine;

/// <summary>
/// The root of a spawned message prefab; its other components (e.g. ServerCreditorMessageHelper)
/// are filled in through MessageData.OnMessageShown.
/// </summary>
public class Message : MonoBehaviour
{
}
