/*
 * Scrolls a row of copies of one background prefab leftward and wraps them so the row keeps
 * covering the view. Awake builds the row once. Each Update divides the game controller's speed by
 * speedOffset, or uses 3 when there is no controller. It then moves every copy and recycles any
 * copy that has gone far enough left, placing it just after its neighbour in the array.
 */
using UnityEngine;

public class BackgroundElement : MonoBehaviour {
	[Header("Components")]
	public Transform backgroundPrefab;
	GameController gameController;

	public float offset;
	float objectSize;
	float cameraSize;

	[Header("Movement")]
	public float speedOffset = 1f;
	public float speed;

	int repeatNumber;
	Transform[] elementMatrix;

	void Awake() {
		gameController = GameController.instance;

		InstanciateBackground();
	}
	void OnEnable() {
		PlayerMovement.OnPlayerDead += OnPlayerDie;
	}
	void OnDisable() {
		PlayerMovement.OnPlayerDead -= OnPlayerDie;
	}
	void Update() {
		if(gameController != null){
			speed = gameController.currentGameSpeed / speedOffset;
		}else{
			speed = 3f / speedOffset;
		}

		MoveBackground();
		RepositionBackground();	
	}
	void InstanciateBackground(){
		objectSize = backgroundPrefab.GetComponent<Renderer>().bounds.size.x;
		// This is the visible width in world units, because orthographicSize is half the view
		// height. For example, size 5 at 1920×1080 gives 5 × 1920 / 1080 × 2 ≈ 17.8.
		cameraSize = (Camera.main.orthographicSize * Screen.width)/ Screen.height * 2f;

		// Makes enough copies to span twice the view width, plus one. With a view width of 17.8
		// and 10-wide tiles, that is ceil(3.56) + 1 = 5 copies.
		repeatNumber = Mathf.CeilToInt(cameraSize / objectSize * 2f) + 1;
		elementMatrix = new Transform[repeatNumber];

		for(int i= 0; i < repeatNumber;i++){
			
			// Copies start one step left of this transform (i - 1) and overlap their neighbours by
			// offset, so each step is objectSize - offset.
			elementMatrix[i] = Instantiate(backgroundPrefab, new Vector3(transform.position.x + (objectSize - offset) * (i-1), transform.position.y, transform.position.z), Quaternion.identity, transform);
		}
	}
	void MoveBackground(){
		for(int i= 0; i < repeatNumber;i++){
			elementMatrix[i].Translate(Vector3.left * speed * Time.smoothDeltaTime);
		}
	}
	void RepositionBackground(){
		for(int i = 0; i < repeatNumber; i++){
			// A copy is recycled once it lies a full view width plus one tile left of the camera.
			if(elementMatrix[i].position.x <= Camera.main.transform.position.x - cameraSize - objectSize){
				int preElementId = 0;

				// Index 0 takes the last element as its predecessor, which treats the array as a
				// ring that keeps the visual order.
				if(i == 0){
					preElementId = repeatNumber - 1;
				}else{
					preElementId = i - 1;
				}
				Vector3 position = elementMatrix[preElementId].transform.position;

				elementMatrix[i].position = new Vector3(position.x + objectSize - offset, position.y, position.z);
			}
		}
	}
	void OnPlayerDie(){
		speed = 0;
	}
}
