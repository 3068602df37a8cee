/*
 * Turns the Image on its GameObject green for ok or red for busy.
 */
using UnityEngine;
using UnityEngine.UI;

public class Led : MonoBehaviour {
    Image ledImage;
    void Awake() {
        ledImage = GetComponent<Image>();
    }

    public void SetOk() {
        ledImage.color = Color.green;
    }

    public void SetBusy() {
        ledImage.color = Color.red;
    }
}
