/*
 * Holds one current meter, resource and action mission, each picked at random with a random goal
 * from its own list. Gameplay events are turned into static increment, reduce or reset broadcasts
 * tagged with a MissionType. Every Mission instance subscribes itself in its constructor and
 * changes its progress only when the tag matches its own type. When a race finishes, each current
 * mission whose progress has reached its goal adds its reward to ResourcesManager coins and is
 * replaced with a new pick. The player data is then saved.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LibraryMissions : MonoBehaviour
{
    public static LibraryMissions instance;
    public List<Mission> meterMissionList = new List<Mission>();
    public List<Mission> resourceMissionList = new List<Mission>();
    public List<Mission> actionMissionList = new List<Mission>();

	/// <summary>
	/// Mission is a class, so each current mission is the same object held in its list. The goal
	/// and progress written during selection change that list entry.
	/// </summary>
	public Mission currentMeterMission;

	public Mission currentResourceMission;

	public Mission currentActionMission;

    private GameController gameController;

	#region Events
	public static event MissionAction OnIncrementProgressMission;
	public static event MissionAction OnReduceProgressMission;
	public static event MissionAction OnResetProgressMission;
	public static event MissionChange OnChangeCurrentMissions;
	#endregion

	// Use this for initialization
	void Start ()
	{
		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy (gameObject);    
			return;
		}
		DontDestroyOnLoad (gameObject);

		// A goal of 0 means no mission has been picked yet, because the constructor sets it to 0;
		// a mission that already has a nonzero goal is kept.
		if (currentMeterMission.goal == 0) {
			SelectRandomMeterMission ();
		}
		if (currentResourceMission.goal == 0) {
			SelectRandomResourceMission ();
		} 
		if (currentActionMission.goal == 0) {
			SelectRandomActionMission ();
		} 
        gameController = GameController.instance;
	}

	void OnEnable ()
	{
		// Each subscription here is undone in OnDisable, so a disabled library stops turning
		// gameplay events into progress.
		FollowersPositions.OnFollowerCollide += OnFollowerCollided;
		Coin.OnCoinTrigger += OnCoinTriggered;
		GameController.OnStartGame += OnStartedGame;
		GameController.OnDistanceRun += OnDistanceRan;
		PlayerMovement.OnChangeLane += OnChangedLane;
		PlayerJump.OnPlayerJump += OnPlayerJumped;
		PlayerJump.OnBoxJump += OnBoxJumped;
		PlayerJump.OnBoxAvoid += OnBoxAvoided;
		PlayerJump.OnBoxCollide += OnBoxCollided;
		PowerUpSlider.OnPowerupActive += OnPowerupActived;
		InGameMenuScreen.OnFinishGame += OnFinishedGame;
	}

	void OnDisable ()
	{
		FollowersPositions.OnFollowerCollide -= OnFollowerCollided;
		Coin.OnCoinTrigger -= OnCoinTriggered;
		GameController.OnStartGame -= OnStartedGame;
		GameController.OnDistanceRun -= OnDistanceRan;
		PlayerMovement.OnChangeLane -= OnChangedLane;
		PlayerJump.OnPlayerJump -= OnPlayerJumped;
		PlayerJump.OnBoxJump -= OnBoxJumped;
		PlayerJump.OnBoxAvoid -= OnBoxAvoided;
		PlayerJump.OnBoxCollide -= OnBoxCollided;
		PowerUpSlider.OnPowerupActive -= OnPowerupActived;
		InGameMenuScreen.OnFinishGame -= OnFinishedGame;
	}

    #region SelectMissions
    public void SelectRandomMeterMission ()
	{
		// The integer Random.Range excludes its upper bound, so with 3 missions the index is 0, 1
		// or 2.
		currentMeterMission = meterMissionList [UnityEngine.Random.Range (0, meterMissionList.Count)];
		int goalSelected = UnityEngine.Random.Range (0, currentMeterMission.missionGoals.Length);
		// For example, missionGoals of {100, 500, 1000} and goalSelected 1 give a goal of 500.
		currentMeterMission.goal = currentMeterMission.missionGoals [goalSelected];
		currentMeterMission.progress = 0;
		// Tells MissionsPanel to redraw its titles, goals and bars for the new pick.
		if (OnChangeCurrentMissions != null) {
			OnChangeCurrentMissions.Invoke ();
		}
	}

	public void SelectRandomResourceMission ()
	{
		currentResourceMission = resourceMissionList [UnityEngine.Random.Range (0, resourceMissionList.Count)];
		int goalSelected = UnityEngine.Random.Range (0, currentResourceMission.missionGoals.Length);
		currentResourceMission.goal = currentResourceMission.missionGoals [goalSelected];
		currentResourceMission.progress = 0;
		if (OnChangeCurrentMissions != null) {
			OnChangeCurrentMissions.Invoke ();
		}
	}

	public void SelectRandomActionMission ()
	{
		currentActionMission = actionMissionList [UnityEngine.Random.Range (0, actionMissionList.Count)];
		int goalSelected = UnityEngine.Random.Range (0, currentActionMission.missionGoals.Length);
		currentActionMission.goal = currentActionMission.missionGoals [goalSelected];
		currentActionMission.progress = 0;
		if (OnChangeCurrentMissions != null) {
			OnChangeCurrentMissions.Invoke ();
		}
	}
    #endregion

    #region EventsAction
    /// <summary>
    /// Only the per-race types are reset here. ResetProgressMission keeps any mission already at
    /// its goal, so a completed mission is still paid at the end of the race.
    /// </summary>
    private void OnStartedGame ()
	{
		OnResetProgressMission.Invoke (MissionType.MetersOneRace, 0);
		OnResetProgressMission.Invoke (MissionType.MetersWithoutJumpOneRace, 0);
		OnResetProgressMission.Invoke (MissionType.MetersWithoutChangingRailOneRace, 0);
		OnResetProgressMission.Invoke (MissionType.PickCoinsOneRace, 0);
		OnResetProgressMission.Invoke (MissionType.PickRunnersOneRace, 0);
		OnResetProgressMission.Invoke (MissionType.JumpBoxesOneRace, 0);
		OnResetProgressMission.Invoke (MissionType.AvoidBoxesOneRace, 0);
	}
    
	private void OnFollowerCollided (Transform player, Transform follower)
	{
		// Each pickup counts toward both the lifetime mission and the single-race mission of the
		// same kind.
		OnIncrementProgressMission.Invoke (MissionType.PickRunners, 1);
		OnIncrementProgressMission.Invoke (MissionType.PickRunnersOneRace, 1);
	}

	private void OnCoinTriggered ()
	{
		OnIncrementProgressMission.Invoke (MissionType.PickCoins, 1);
		OnIncrementProgressMission.Invoke (MissionType.PickCoinsOneRace, 1);
		// Picking up a coin breaks the streak, so the meters-without-coins count drops back to 0
		// unless that mission is already complete.
		OnResetProgressMission.Invoke (MissionType.MetersWithoutPickCoins, 0);
	}

	private void OnPlayerJumped ()
	{
		OnResetProgressMission.Invoke (MissionType.MetersWithoutJumpOneRace, 0);
	}

	private void OnDistanceRan (float distance)
	{
		// The same distance goes to every meter type, and the streak types are cleared by jumps,
		// lane changes or coins. For example, 40 m, then a jump, then 25 m leaves
		// MetersWithoutJumpOneRace at 25.
		OnIncrementProgressMission.Invoke (MissionType.Meters, distance);
		OnIncrementProgressMission.Invoke (MissionType.MetersOneRace, distance);
		OnIncrementProgressMission.Invoke (MissionType.MetersWithoutJumpOneRace, distance);
		OnIncrementProgressMission.Invoke (MissionType.MetersWithoutChangingRailOneRace, distance);
		OnIncrementProgressMission.Invoke (MissionType.MetersWithoutPickCoins, distance);
	}

	private void OnChangedLane ()
	{
		OnResetProgressMission.Invoke (MissionType.MetersWithoutChangingRailOneRace, 0);
	}

	private void OnBoxJumped ()
	{
		OnIncrementProgressMission.Invoke (MissionType.JumpBoxes, 1);
		OnIncrementProgressMission.Invoke (MissionType.JumpBoxesOneRace, 1);
	}

	private void OnBoxAvoided ()
	{
		OnIncrementProgressMission.Invoke (MissionType.AvoidBoxes, 1);
		OnIncrementProgressMission.Invoke (MissionType.AvoidBoxesOneRace, 1);
	}

	private void OnBoxCollided ()
	{
		// A collision takes one avoided box back off both counters; ReduceProgressMission stops
		// them at 0.
		OnReduceProgressMission.Invoke (MissionType.AvoidBoxes, 1);
		OnReduceProgressMission.Invoke (MissionType.AvoidBoxesOneRace, 1);
	}

	private void OnPowerupActived ()
	{
		OnIncrementProgressMission.Invoke (MissionType.UsePowerUp, 1);
	}

	private void OnFinishedGame ()
	{
		// Exact equality works because increments clamp progress at the goal. For example, goal
		// 500 with progress 480 plus 30 gives 500. Each of the three missions is checked on its
		// own, so more than one can pay out in a single race.
		if (currentMeterMission.goal == currentMeterMission.progress) {
			ResourcesManager.instance.Coins += currentMeterMission.reward;
			SelectRandomMeterMission ();
		}
		if (currentResourceMission.goal == currentResourceMission.progress) {
			ResourcesManager.instance.Coins += currentResourceMission.reward;
			SelectRandomResourceMission ();
		}
		if (currentActionMission.goal == currentActionMission.progress) {
			ResourcesManager.instance.Coins += currentActionMission.reward;
			SelectRandomActionMission ();
		}	
        // Saving after the payouts records both the new coin total and any newly picked missions.
        PlayerDataLogic.instance.SaveData();
	}
    #endregion

    [Serializable]
	public class Mission
	{
        public int goal;
		public int[] missionGoals;
		public float progress;
        public int reward;
		public MissionType type;

		/// <summary>
		/// Every instance constructed subscribes, so all list entries, not just the current ones,
		/// receive each broadcast and track progress for their type.
		/// </summary>
		public Mission ()
		{
			goal = 0;
			progress = 0;
			LibraryMissions.OnIncrementProgressMission += IncrementProgressMission;
			LibraryMissions.OnReduceProgressMission += ReduceProgressMission;
			LibraryMissions.OnResetProgressMission += ResetProgressMission;
		}

		public string TextTitleId {
			// The localization key is the enum name plus a suffix; for example, type Meters gives
			// "MetersTitle".
			get{ return type.ToString () + "Title";}
		}

		public string TextDescriptionId {
			get{ return type.ToString () + "Description";}
		}

		public void OnDestroy ()
		{
			// Removes the three subscriptions that the constructor added.
			LibraryMissions.OnIncrementProgressMission -= IncrementProgressMission;
			LibraryMissions.OnReduceProgressMission -= ReduceProgressMission;
			LibraryMissions.OnResetProgressMission -= ResetProgressMission;
		}

		private void IncrementProgressMission (MissionType selectedType, float value)
		{
			if (selectedType == type) {
				progress += value;
				// Clamping at the goal is what lets OnFinishedGame test completion with ==.
				if (progress > goal) {
					progress = goal;
				}
			}
		}

		private void ReduceProgressMission (MissionType selectedType, float value)
		{
			if (selectedType == type) {
				progress -= value;
				if (progress < 0) {
					progress = 0;
				}
			}
		}

		private void ResetProgressMission (MissionType selectedType, float value)
		{
			if (selectedType == type) {
				// A completed mission keeps its progress, so a reset during a race cannot undo it
				// before the reward is paid.
				if (progress != goal) {
					progress = 0;
				}
			}
		}
	}

	/// <summary>
	/// The value is the amount to add or subtract, such as metres run or 1 per pickup; reset
	/// broadcasts pass 0 and the handlers ignore it.
	/// </summary>
	public delegate void MissionAction (MissionType type, float value);

	public delegate void MissionChange ();
}
