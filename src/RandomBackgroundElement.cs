/*
 * Scrolls a fixed number of props chosen at random from several prefabs, with random gaps and
 * heights between offsetMin and offsetMax. Awake lays them out in a row to the right of this
 * transform. In debug mode it instead places two copies of the first prefab at the lowest and
 * highest heights, and nothing moves. Each Update refreshes speed unless noFreeze keeps the Awake
 * value, moves every prop left, and recycles props that are far past the camera to sit after the
 * previous one in the array.
 */
using UnityEngine;

public class RandomBackgroundElement : MonoBehaviour {

	public bool debugMode;

	[Header("Components")]
	[SerializeField]
	Transform[] backgroundPrefab;
	[SerializeField]
	int repeatNumber;
	Transform[] elementMatrix;
	GameController gameController;

	[Header("Movement")]
	[SerializeField]
	float speedOffset = 1f;
	[SerializeField]
	bool noFreeze;
	float objectSize;
	float cameraSize;
	[SerializeField]
	Vector2 offsetMin;
	[SerializeField]
	Vector2 offsetMax;

	float lastSpawnX;
	float speed;

	void Awake() {
		gameController = GameController.instance;

		if(debugMode){
			Instantiate(backgroundPrefab[0], new Vector3(transform.position.x , transform.position.y + offsetMin.y, transform.position.z), Quaternion.identity, transform);
			Instantiate(backgroundPrefab[0], new Vector3(transform.position.x , transform.position.y + offsetMax.y, transform.position.z), Quaternion.identity, transform);
		}else{
			InstanciateBackground();
		}

		speed = gameController.currentGameSpeed / speedOffset;
	}
	void Update() {
		if(debugMode){
			return;
		}
		if(!noFreeze){
			speed = gameController.currentGameSpeed / speedOffset;
		}

		MoveBackground();
		RepositionBackground();	
	}
	void InstanciateBackground(){
		cameraSize = (Camera.main.orthographicSize * Screen.width)/ Screen.height * 2f;
		elementMatrix = new Transform[repeatNumber];

		for(int i= 0; i < repeatNumber;i++){
			int rand = Random.Range(0, backgroundPrefab.Length);

			if(backgroundPrefab[rand].GetComponent<Renderer>() != null){
				// objectSize is shared by all props. A prefab without a Renderer reuses the last
				// measured width, and the final width is used for every later reposition.
				objectSize = backgroundPrefab[rand].GetComponent<Renderer>().bounds.size.x;
			}

			// lastSpawnX accumulates from zero, so each prop is placed relative to this transform.
			lastSpawnX += objectSize + Random.Range(offsetMin.x, offsetMax.x);

			elementMatrix[i] = Instantiate(backgroundPrefab[rand], new Vector3(transform.position.x + lastSpawnX, transform.position.y + Random.Range(offsetMin.y, offsetMax.y), transform.position.z), Quaternion.identity, transform);
		}
	}
	void MoveBackground(){
		for(int i= 0; i < repeatNumber;i++){
			elementMatrix[i].Translate(Vector3.left * speed * Time.deltaTime);
		}
	}
	void RepositionBackground(){
		for(int i = 0; i < repeatNumber; i++){
			// A prop is recycled once it is two view widths left of the camera.
			if(elementMatrix[i].position.x <= Camera.main.transform.position.x - cameraSize*2f){
				Vector3 position = elementMatrix[i].transform.position;
				
				// Adding repeatNumber before the modulo makes index 0 follow the last prop. For
				// example, with 4 props, (0 + 3) % 4 = 3. Here lastSpawnX becomes an absolute x
				// taken from that neighbour.
				lastSpawnX = elementMatrix[(i + repeatNumber - 1) % repeatNumber].position.x + objectSize + Random.Range(offsetMin.x, offsetMax.x);

				elementMatrix[i].position = new Vector3(lastSpawnX, transform.position.y + Random.Range(offsetMin.y, offsetMax.y), position.z);
			}
		}
	}
}
