// A plain stand-in for the Unity engine's scene loading: the host lays each loaded level.
using System;

namespace UnityEngine.SceneManagement;

public struct Scene { public int buildIndex; }

public static class SceneManager
{
    static int active;

    // Set by the host, which lays the level of the loaded build index anew.
    public static Action<Scene> sceneLoaded;

    public static Scene GetActiveScene() => new Scene { buildIndex = active };

    public static void LoadScene(int sceneBuildIndex)
    {
        active = sceneBuildIndex;
        // The old scene's objects are gone, and their pending Invokes with them.
        MonoBehaviour.invoked.Clear();
        sceneLoaded?.Invoke(GetActiveScene());
    }
}
