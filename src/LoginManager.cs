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
        Singleton<IdentityManager>.Instance.InitializeAsAuthenticated();
        Singleton<IdentityManager>.Instance.OnLogInSuccess += OnLogInSuccessfull;
        Singleton<IdentityManager>.Instance.OnLogInFail += OnLogInFailed;
        Singleton<IdentityManager>.Instance.LogIn();
    }

    public void OnGuestClick()
    {
        Singleton<IdentityManager>.Instance.InitializeAsGuest();
        Singleton<IdentityManager>.Instance.OnLogInSuccess += OnLogInSuccessfull;
        Singleton<IdentityManager>.Instance.OnLogInFail += OnLogInFailed;
        Singleton<IdentityManager>.Instance.LogIn();
    }

    void LoadNextScene()
    {
        SceneManager.LoadScene(nextSceneName);
    }

    private void OnLogInFailed(string message)
    {
        Debug.Log(message);
        Singleton<IdentityManager>.Instance.OnLogInFail -= OnLogInFailed;
        Singleton<IdentityManager>.Instance.OnLogInSuccess -= OnLogInSuccessfull;
        OnGuestClick();
    }

    private void OnLogInSuccessfull()
    {
        Singleton<IdentityManager>.Instance.OnLogInFail -= OnLogInFailed;
        Singleton<IdentityManager>.Instance.OnLogInSuccess -= OnLogInSuccessfull;
        Singleton<IdentityManager>.Instance.OnGameLoadSuccess += OnGameLoadSucceeded;
        Singleton<IdentityManager>.Instance.OnGameLoadFail += OnGameLoadFailed;
        Singleton<IdentityManager>.Instance.OnEmptyGameLoad += OnEmptyGameLoaded;
        Singleton<IdentityManager>.Instance.Load(typeof(PlayerDataLogic.PlayerData));
    }

    private void OnGameLoadSucceeded(object savedGame)
    {
        Debug.Log("Load game success");
        PlayerDataLogic.instance.playerData = (PlayerDataLogic.PlayerData)savedGame;
        Singleton<IdentityManager>.Instance.OnGameLoadSuccess -= OnGameLoadSucceeded;
        Singleton<IdentityManager>.Instance.OnGameLoadFail -= OnGameLoadFailed;
        Singleton<IdentityManager>.Instance.OnEmptyGameLoad -= OnEmptyGameLoaded;
        StartCoroutine("WaitToLoadScene");
    }

    private void OnGameLoadFailed(string failMessage)
    {
        Debug.Log("Load game fail: " + failMessage);
        retryLoginPanel.SetActive(true);
    }

    private void OnEmptyGameLoaded()
    {
        Debug.Log("Load game empty");
        Singleton<IdentityManager>.Instance.OnGameLoadSuccess -= OnGameLoadSucceeded;
        Singleton<IdentityManager>.Instance.OnGameLoadFail -= OnGameLoadFailed;
        Singleton<IdentityManager>.Instance.OnEmptyGameLoad -= OnEmptyGameLoaded;
        StartCoroutine("WaitToLoadScene");
    }

    public void HideRetryPanel()
    {
        retryLoginPanel.SetActive(false);
        Singleton<IdentityManager>.Instance.Load(typeof(PlayerDataLogic.PlayerData));
    }

    private IEnumerator InitScene()
    {
        float start = Time.time;
        float elapsed = 0.0f;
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
