// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager: runs the scene the player registered, next frame.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) { Engine.pendingScene = sceneBuildIndex; }
    }
}
