// Stand-in for UnityEngine.SceneManagement: a load takes effect at the end of the frame, built from
// the player's scene table; and the UnityEngine.Assertions namespace, which src/ imports and never uses.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
        public static void LoadSceneAsync(string sceneName) => Engine.RequestScene(sceneName);
    }
}

namespace UnityEngine.Assertions { }
