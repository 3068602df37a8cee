/*
 * Runs the scene intro: fades fadeImage through colorIn over fadeIn seconds, waits waitVideoTime,
 * fades through colorOut over fadeOut seconds, then loads nextSceneName.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FadeScreen : MonoBehaviour {
	public string nextSceneName;

	public Gradient colorIn;
	public Gradient colorOut;
	public Image fadeImage;
	public float waitVideoTime;
	public float fadeIn;
	public float fadeOut;
	
	void Start () {
		StartCoroutine("InitScene");
	}
	void LoadNextScene() {
        SceneManager.LoadScene(nextSceneName);
    }
	IEnumerator InitScene(){
		float start = Time.time;
		float elapsed = 0;

		while(elapsed < fadeIn){
			elapsed = Time.time - start;
			
			// Clamping keeps the final frame at the gradient's end even when elapsed overshoots. A
			// duration of zero skips the loop entirely.
			float normalisedTime = Mathf.Clamp(elapsed/(fadeIn), 0f, 1f);
			
			fadeImage.color = colorIn.Evaluate(normalisedTime);

			yield return null;
		}

		StartCoroutine("WaitToLoadScene");
		
	}
	IEnumerator WaitToLoadScene () {
		// This wait uses real time, so it ends even when timeScale is zero. The fades use
		// Time.time, which is scaled.
		yield return new WaitForSecondsRealtime(waitVideoTime);

		float start = Time.time;
		float elapsed = 0;

		while(elapsed < fadeOut){
			elapsed = Time.time - start;

			float normalisedTime = Mathf.Clamp(elapsed/(fadeOut), 0f, 1f);
			
			fadeImage.color = colorOut.Evaluate(normalisedTime);
			
			yield return null;
		}
		
		LoadNextScene();
	}
}
