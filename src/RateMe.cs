/*
 * Drives a star-rating panel. A star click fills stars up to that count one by one with an
 * animation and enables the rate button. Rate then records in PlayerPrefs that rating happened,
 * opens the store page only for five stars, and hides the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;

public class RateMe : MonoBehaviour {

    private const string KEY_RATEME = "RATE_ME";

    [SerializeField]
    private List<Image> Stars;

    [SerializeField]
    private Sprite Empty;

    [SerializeField]
    private Sprite Full;

    [SerializeField]
    private Button rateButton;

    private int clickedStars;
    
    // Use this for initialization
	void Start ()
    {
        rateButton.interactable = false;
    }

    public void star_clicked(int n){
		// Stopping the previous fill first keeps two clicks from animating stars at the same time.
		StopAllCoroutines ();
		StartCoroutine (manage_stars (n));
        rateButton.interactable = true;
    }

    IEnumerator manage_stars(int n){
        clickedStars = n;
        for (int i = 0; i < Stars.Count; i++) {
			if (i <n) {
				Stars [i].sprite = Full;
				Stars [i].GetComponent<Animator> ().SetTrigger ("pick");
                yield return new WaitForSeconds(0.15f);
            } else {
				Stars [i].sprite = Empty;
			}

		}
	}

    public void Rate()
    {
        PlayerPrefs.SetInt(KEY_RATEME, 1);
        if (clickedStars == 5)
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.runnergame");
        }
        GuiManager.instance.HidePanel(this.gameObject);
    }
}
