using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Renders the shareable funny picture with the game's logo on it.
/// </summary>
public class FunnyPictureLogoCompositer : Singleton<FunnyPictureLogoCompositer>
{
    /// <summary>
    /// A coroutine that ends after calling onComplete with the new texture (the caller destroys
    /// it), or with null when no picture could be made.
    /// </summary>
    public IEnumerator GetFunnyPictureComposite(Action<Texture2D> onComplete)
    {
        throw new NotImplementedException();
    }
}
