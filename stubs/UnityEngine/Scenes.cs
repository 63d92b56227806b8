// Stand-in for Unity's engine (UnityEngine), written for this project: SceneManager (the host's
// EngineHost.SceneLoader builds a scene's objects) and Resources.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string m_name;

        public string name => m_name;
        public bool IsValid() => m_name != null;
    }

    public static class SceneManager
    {
        internal static string s_activeScene = "";

        public static Scene GetActiveScene() => new Scene { m_name = s_activeScene };

        // At the end of the frame, every root object not marked DontDestroyOnLoad is destroyed,
        // then EngineHost.SceneLoader builds the new scene.
        public static void LoadScene(string sceneName) => EngineHost.RequestSceneLoad(sceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName) => EngineHost.RequestSceneLoad(sceneName);
    }
}

namespace UnityEngine
{
    public static class Resources
    {
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }
}
