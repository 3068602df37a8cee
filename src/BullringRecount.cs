/*
 * Raises OnRunnerDetect for each Follower-tagged collider entering this trigger, but only when its
 * Runner is chasing the player.
 */
using UnityEngine;

public class BullringRecount : MonoBehaviour {

	public static event System.Action<Transform> OnRunnerDetect = delegate { };
	
	void OnTriggerEnter(Collider other) {
		if(other.tag == "Follower"){
			if(other.GetComponent<Runner>().chasePlayer == true){
				OnRunnerDetect(other.transform);
			}
		}
	}
}
