/*
 * Moves a bullring segment left at the current game speed and destroys it after 15 seconds. When
 * the Player enters, it plays the crowd sound and raises OnPlayerEnter. When the Player leaves, it
 * saves player data and raises OnPlayerExit.
 */
using UnityEngine;

public class MoveBullring : MonoBehaviour {

	public static event System.Action OnPlayerEnter = delegate { };
	public static event System.Action OnPlayerExit = delegate { };

	[Header("Movement")]
	float speed;

	[Header("Sounds")]
	[SerializeField]
	AudioClip crowdAudio;

	Transform player;

	void Awake() {
		player = GameObject.FindGameObjectWithTag("Player").transform;

		Destroy(gameObject, 15f);
	}
	void Update() {
		speed = GameController.instance.currentGameSpeed;

		transform.Translate(Vector3.left * speed * Time.deltaTime);
	}
	void OnTriggerEnter(Collider other) {
		if(other.tag == "Player"){
			GuiManager.instance.PlaySfxTrack(crowdAudio);
			OnPlayerEnter();
		}
	}
	void OnTriggerExit(Collider other) {
		if(other.tag == "Player"){
		PlayerDataLogic.instance.SaveData();
			OnPlayerExit();
		}
	}
}
