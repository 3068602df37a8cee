/*
 * Spins its object about the Y axis at 100 degrees per second.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {
	Vector3 angle ;
	void Start () {
	angle = transform.eulerAngles;


	}
	
	// Update is called once per frame
	void Update () {
	angle.y += Time.deltaTime *100f;

	transform.eulerAngles = angle;
	}
}
