/*
 * Serializable data for one box reward: its type, quantity, pick weight and identifier.
 */
using UnityEngine;

[System.Serializable]
public class Reward {
	public RewardType rewardType;
	public int quantity;
	public float probability;
	public string id;
}
