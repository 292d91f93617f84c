// Stand-in for Unity's SceneManager (not the real engine): the scene that the host registered
// under the name is built at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }
    }
}
