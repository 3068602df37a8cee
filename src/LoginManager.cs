/*
 * Runs the startup sequence: it fades the screen in, logs in through the identity singleton as
 * authenticated or guest, loads the saved player data, then fades out and loads nextSceneName.
 * Each step attaches handlers to the identity manager's events before calling it and removes them
 * once the outcome arrives, so handlers don't pile up across retries. A failed login falls back to
 * guest and a failed load shows the retry panel. A successful load and an empty load both lead to
 * the same delayed scene change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using FenbeTec;

public class LoginManager : MonoBehaviour
{
    public string nextSceneName;
    public GameObject retryLoginPanel;
    public Gradient colorIn;
    public Gradient colorOut;
    public Image fadeImage;
    public float waitVideoTime;
    public int frameRate = 30;
    public float fadeIn;
    public float fadeOut;

    public void Start()
    {
        Application.targetFrameRate = frameRate;
        // The stored flag defaults to 0, so a device with no saved choice starts as guest.
        if (PlayerPrefs.GetInt("ConnectedAsAuthorized", 0) == 1)
        {
            OnAuthenticatedClick();
        }
        else
        {
            OnGuestClick();
        }
        StartCoroutine("InitScene");
    }

    public void OnAuthenticatedClick()
    {
        IdentityManager.Instance.InitializeAsAuthenticated();
        IdentityManager.Instance.OnLogInSuccess += OnLogInSuccessfull;
        IdentityManager.Instance.OnLogInFail += OnLogInFailed;
        IdentityManager.Instance.LogIn();
    }

    public void OnGuestClick()
    {
        IdentityManager.Instance.InitializeAsGuest();
        IdentityManager.Instance.OnLogInSuccess += OnLogInSuccessfull;
        IdentityManager.Instance.OnLogInFail += OnLogInFailed;
        IdentityManager.Instance.LogIn();
    }

    void LoadNextScene()
    {
        SceneManager.LoadScene(nextSceneName);
    }

    private void OnLogInFailed(string message)
    {
        Debug.Log(message);
        IdentityManager.Instance.OnLogInFail -= OnLogInFailed;
        IdentityManager.Instance.OnLogInSuccess -= OnLogInSuccessfull;
        // The handlers are removed before OnGuestClick attaches them again, so each is attached
        // once after the fallback.
        OnGuestClick();
    }

    private void OnLogInSuccessfull()
    {
        IdentityManager.Instance.OnLogInFail -= OnLogInFailed;
        IdentityManager.Instance.OnLogInSuccess -= OnLogInSuccessfull;
        IdentityManager.Instance.OnGameLoadSuccess += OnGameLoadSucceeded;
        IdentityManager.Instance.OnGameLoadFail += OnGameLoadFailed;
        IdentityManager.Instance.OnEmptyGameLoad += OnEmptyGameLoaded;
        IdentityManager.Instance.Load(typeof(PlayerDataLogic.PlayerData));
    }

    private void OnGameLoadSucceeded(object savedGame)
    {
        Debug.Log("Load game success");
        // The object is cast to the type that was requested in Load; a value of any other type
        // would throw InvalidCastException.
        PlayerDataLogic.instance.playerData = (PlayerDataLogic.PlayerData)savedGame;
        IdentityManager.Instance.OnGameLoadSuccess -= OnGameLoadSucceeded;
        IdentityManager.Instance.OnGameLoadFail -= OnGameLoadFailed;
        IdentityManager.Instance.OnEmptyGameLoad -= OnEmptyGameLoaded;
        StartCoroutine("WaitToLoadScene");
    }

    private void OnGameLoadFailed(string failMessage)
    {
        Debug.Log("Load game fail: " + failMessage);
        // The load handlers stay attached here, so the Load issued by HideRetryPanel reports back
        // to these same handlers.
        retryLoginPanel.SetActive(true);
    }

    private void OnEmptyGameLoaded()
    {
        Debug.Log("Load game empty");
        IdentityManager.Instance.OnGameLoadSuccess -= OnGameLoadSucceeded;
        IdentityManager.Instance.OnGameLoadFail -= OnGameLoadFailed;
        IdentityManager.Instance.OnEmptyGameLoad -= OnEmptyGameLoaded;
        StartCoroutine("WaitToLoadScene");
    }

    public void HideRetryPanel()
    {
        retryLoginPanel.SetActive(false);
        IdentityManager.Instance.Load(typeof(PlayerDataLogic.PlayerData));
    }

    private IEnumerator InitScene()
    {
        float start = Time.time;
        float elapsed = 0.0f;
        // The ratio runs from 0 to 1 over fadeIn seconds: with fadeIn 2 and 1 second elapsed, the
        // gradient is sampled at 0.5. A fadeIn of zero or less skips the loop, and the colour is
        // never set.
        while (elapsed < fadeIn)
        {
            elapsed = Time.time - start;
            float normalisedTime = Mathf.Clamp(elapsed / fadeIn, 0.0f, 1.0f);
            fadeImage.color = colorIn.Evaluate(normalisedTime);
            yield return null;
        }

    }

    private IEnumerator WaitToLoadScene()
    {
        // This wait uses real time and ignores Time.timeScale, while the fade below uses scaled
        // Time.time.
        yield return new WaitForSecondsRealtime(waitVideoTime);

        float start = Time.time;
        float elapsed = 0.0f;

        while (elapsed < fadeOut)
        {
            elapsed = Time.time - start;
            float normalisedTime = Mathf.Clamp(elapsed / fadeOut, 0.0f, 1.0f);
            fadeImage.color = colorOut.Evaluate(normalisedTime);
            yield return null;
        }

        LoadNextScene();
    }
}
