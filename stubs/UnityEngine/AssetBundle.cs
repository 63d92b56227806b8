// Stand-in for Unity's AssetBundle, written for this project. The engine's bundle format is not
// rebuilt: the host registers (EngineHost.RegisterAssetBundle) the objects a bundle file of a given
// name holds, and LoadFromFile gives a bundle of them when the file exists, else null.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        internal static readonly Dictionary<string, Object[]> s_registered = new Dictionary<string, Object[]>();

        private Object[] m_assets;

        public static AssetBundle LoadFromFile(string path)
        {
            Object[] assets;
            if (!File.Exists(path) || !s_registered.TryGetValue(Path.GetFileName(path), out assets))
            {
                return null;
            }
            return new AssetBundle { m_assets = assets, name = Path.GetFileName(path) };
        }

        public Object[] LoadAllAssets() => (Object[])m_assets.Clone();
    }
}
