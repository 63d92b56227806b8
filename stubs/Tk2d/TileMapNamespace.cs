// Stand-in for 2D Toolkit's tile map namespace: src/ names it in a `using` only, so it holds a
// single empty type to exist; written for this project, not the toolkit's code.
namespace tk2dRuntime.TileMap
{
    public static class TileMapNamespace
    {
    }
}
