using UnityEngine;

public static class CustomActivateExtensions
{
    // How screens and sequences show and hide objects.
    public static void CustomActivate(this GameObject gameObject, bool activate)
    {
        gameObject.SetActive(activate);
    }
}
