/*
 * Loads a scene by its build index.
 */
using UnityEngine.SceneManagement;

public static class LoadingScreenManager
{
    public static void LoadScene(int sceneIndex)
    {
        SceneManager.LoadScene(sceneIndex);
    }
}
