/*
 * Button handlers that set the shared IdentityManager to authenticated or guest mode and then load
 * nextSceneName. The mode is always initialized before the scene changes.
 */
using FenbeTec;
using UnityEngine;
using UnityEngine.SceneManagement;

public class IdentityModeSelector : MonoBehaviour
{
    public string nextSceneName;

    public void OnAuthenticatedClick()
    {
        IdentityManager.Instance.InitializeAsAuthenticated();
        LoadNextScene();
    }

    public void OnGuestClick()
    {
        IdentityManager.Instance.InitializeAsGuest();
        LoadNextScene();
    }
    
    private void LoadNextScene()
    {
        SceneManager.LoadScene(nextSceneName);
    }
}
