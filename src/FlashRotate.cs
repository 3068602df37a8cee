/*
 * Each frame, turns two flash transforms in opposite directions about z by GuiManager's
 * speedFlashRotate degrees.
 */
using UnityEngine;

public class FlashRotate : MonoBehaviour {

	[SerializeField]
	Transform flash1;
	[SerializeField]
	Transform flash2;

	void Update () {
		flash1.Rotate(Vector3.forward, GuiManager.instance.speedFlashRotate);
		flash2.Rotate(Vector3.forward, -GuiManager.instance.speedFlashRotate);
	}
}
