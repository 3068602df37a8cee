/*
 * Raises the static OnLoadGame event a tenth of a second after Awake, and InitScene passes the
 * serialized scene index to LoadingScreenManager.LoadScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InitLoading : MonoBehaviour
{
    public static event System.Action OnLoadGame = delegate { }; 

    [SerializeField]
    private int gameScene;

    private void Awake()
    {
        StartCoroutine("InitGame");
    }

    public void InitScene()
    {
        LoadingScreenManager.LoadScene(gameScene);
    }

    IEnumerator InitGame()
    {
        yield return new WaitForSeconds(0.1f);
        OnLoadGame();
    }
}
