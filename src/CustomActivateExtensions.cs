using UnityEngine;

/// <summary>
/// CustomActivate: how the game shows and hides objects in its screens and sequences.
/// </summary>
public static class CustomActivateExtensions
{
    /// <summary>
    /// Shows (true) or hides (false) the object and its children.
    /// </summary>
    public static void CustomActivate(this GameObject gameObject, bool activate)
    {
        gameObject.SetActive(activate);
    }
}
