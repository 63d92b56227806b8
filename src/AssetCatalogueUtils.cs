using System;
using UnityEngine;

/// <summary>
/// Helpers for showing downloaded assets.
/// </summary>
public static class AssetCatalogueUtils
{
    /// <summary>
    /// Loads the downloaded texture of the id and puts it on the renderer; loadedAsset is the
    /// asset registered for it, which the caller deregisters when done with it.
    /// </summary>
    public static void UpdateSpriteWithLoadedTexture(Renderer renderer, string textureId, bool flag, out DownloadableAsset loadedAsset)
    {
        throw new NotImplementedException();
    }
}
