using System.Collections.Generic;
using UnityEngine;

public class BoxRewardLogic : MonoBehaviour {
	public static BoxRewardLogic instance;

	private class BagReward {
		public Reward reward;
		public float minRange;
		public float maxRange;

		public BagReward() {
			this.reward = new Reward();
			minRange = 0;
			maxRange = 0;
		}
	}

	[SerializeField]
	public List<Reward> rewards = new List<Reward>();

	void Start() {
		if (instance == null) {
			instance = this;
		} else if(instance != this){
			Destroy(gameObject);
		}

		DontDestroyOnLoad(this);
	}

	public Reward PickReward(){
		float minProb = 0f;
		float maxProb = 0f;
		List<BagReward> rewardBag = new List<BagReward>();

		for(int i=0; i < rewards.Count; i++){
			//if is a classic type reward
			if(rewards[i].rewardType == RewardType.classic){
				//check if there is at least one runner that is classic and is locked (if we have 5 classic runners unlocked we won't get a chance to get a classic runner because there are no locked left) 
				if(!GameLogic.instance.CheckIfThereAreLockedRunners(Category.classic, 1)){
					//we don't add the reward in the reward bag
					continue;
				}
			}

			maxProb = minProb + rewards[i].probability;

			BagReward rw = new BagReward();
			rw.minRange = minProb;
			rw.maxRange = maxProb;
			rw.reward = rewards[i];

			rewardBag.Add(rw);

			minProb = maxProb;
		}

		float rand = UnityEngine.Random.Range(0f, maxProb);
		for(int i=0; i < rewardBag.Count; i++){
			if(rand >= rewardBag[i].minRange && rand <= rewardBag[i].maxRange){
				return rewardBag[i].reward;
			}
		}

		return null;
	}
}
