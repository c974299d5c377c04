// Replacement of the Infinite Runner Engine asset's LoadingSceneManager (MoreMountains.Tools): loads the named scene (without the asset's loading screen).
using UnityEngine.SceneManagement;

namespace MoreMountains.Tools
{
    public static class LoadingSceneManager
    {
        public static void LoadScene(string sceneToLoad)
        {
            SceneManager.LoadScene(sceneToLoad);
        }
    }
}
