// Stands in for the Unity engine: SceneManager and Scene; the scenes are the builders given to Engine.RegisterScene.
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string m_Name;

        public string name { get { return m_Name; } }
    }

    public static class SceneManager
    {
        // At the end of this frame (at once outside a frame).
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName, false); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.LoadScene(sceneName, true); }

        public static Scene GetActiveScene() { return new Scene { m_Name = Engine.s_ActiveScene }; }
    }
}
