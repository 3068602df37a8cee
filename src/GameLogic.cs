/*
 * Keeps one persistent game-wide object that owns the reward-box and daily-prize countdowns, the
 * best distance and the interface language. Start sets up the singleton, ads and saved data, then
 * takes the real time passed since lastTimeChecked off the timers, and Update keeps them falling
 * each frame. Reclaim methods draw a reward from BoxRewardLogic and turn it into a runner unlock
 * or a currency gain (superhero and celebrity boxes unlock a runner of their category instead),
 * while rewarded ads shorten the timers through one-shot event handlers. Menu
 * and controller events mark resets and record a new best distance, and data is saved on disable
 * and after each change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FenbeTec;

public class GameLogic : MonoBehaviour
{
    public static GameLogic instance;

    [HideInInspector]
    public bool hasBox = false;
    public float timeToUnlockBox = 10f;
    [HideInInspector]
    public float timerBox = 0;
    
    public int followersCounted = 0;

    [HideInInspector]
    public float timerDailyReward = 0;
    /// <summary>
    /// Given in hours here; Start converts it in place to seconds, so 24 becomes 86400.
    /// </summary>
    public float timeToUnlockDailyReward = 24f;
    public float timeToReduceUnlockDailyReward = 3f;
    /// <summary>
    /// Seconds taken off timerBox per completed rewarded ad; the daily field above does the same
    /// for timerDailyReward.
    /// </summary>
    public float timeToReduceUnlockTimeBox = 0;

    public long lastTimeChecked = 0;

    public int recordPlayer = 0;

    public bool resetGame = false;

    void Start()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(this);

        // Hours to seconds; this runs once per Start, so the field holds seconds from here on.
        timeToUnlockDailyReward = (timeToUnlockDailyReward * 60) * 60;
        timerDailyReward = timeToUnlockDailyReward;

        AdsManager.Instance.Initialize();

        // Loading saved data comes after the full-timer default and before the offline
        // subtraction, so the subtraction below works on the timers as they stand after loading.
        PlayerDataLogic.instance.BuildGameDataFromPlayerData();

        Debug.Log("The current system language is: " + Application.systemLanguage.ToString());
        // Any Spanish system language picks ES; every other language falls back to EN.
        if (Application.systemLanguage == SystemLanguage.Spanish)
        {
            LocalizationText.SetLanguage("ES");
        }
        else
        {
            LocalizationText.SetLanguage("EN");
        }


        // Elapsed offline time: the gap in epoch milliseconds divided by 1000 gives seconds, so a
        // gap of 90000 ms takes 90 off the timer.
        timerDailyReward = timerDailyReward - ((PriledexUtils.CalculateEpochMillis(System.DateTime.UtcNow) - lastTimeChecked) / 1000);

        // The box timer only catches up on offline time while a box is held.
        if (hasBox)
        {
            timerBox = timerBox - ((PriledexUtils.CalculateEpochMillis(System.DateTime.UtcNow) - lastTimeChecked) / 1000);
        }
    }

    void OnEnable()
    {
        InGameMenuScreen.OnResetGame += OnResetedGame;
        InGameMenuScreen.OnFinishGame += OnFinishedGame;
        GameController.OnIsReset += OnWasReset;
    }

    void OnDisable()
    {
        InGameMenuScreen.OnResetGame -= OnResetedGame;
        InGameMenuScreen.OnFinishGame -= OnFinishedGame;
        GameController.OnIsReset -= OnWasReset;

        PlayerDataLogic.instance.SaveData();
    }

    public string UnlockRandomRunner()
    {
        if (CheckIfThereAreLockedRunners() == true)
        {
            LibraryRunners.Runner runner = LibraryRunners.instance.UnlockRandomRunner();
            Debug.Log("Unlocked runner! :" + runner.nameId);
            return runner.nameId;
        }

        Debug.Log("No more characters to unlock");
        return null;
    }

    public string UnlockRandomRunner(Category category)
    {
        if (CheckIfThereAreLockedRunners() == true)
        {
            LibraryRunners.Runner runner = LibraryRunners.instance.UnlockRandomRunner(category);
            Debug.Log("Unlocked runner! :" + runner.nameId);
            return runner.nameId;
        }

        Debug.Log("No more characters to unlock");
        return null;
    }

    public bool CheckIfThereAreLockedRunners()
    {
        return LibraryRunners.instance.CheckIfThereAreLockedCharacters();
    }


    public bool CheckIfThereAreLockedRunners(Category category, int counter)
    {
        return LibraryRunners.instance.CheckIfThereAreLockedCharacters(category, counter);
    }

    public void Update()
    {
        // Both timers drop by frame time every frame, whether or not a box is held, and nothing
        // here stops them at zero.
        timerBox -= Time.deltaTime;
        timerDailyReward -= Time.deltaTime;
    }

    /* OBTAINING BOXES AND REWARDS */
    public void ObtainBox()
    {
        if (hasBox == false)
        {
            hasBox = true;
            timerBox = timeToUnlockBox;
            Debug.Log("Player obtained box");
        }
        else
        {
            Debug.Log("Player has already a box");
        }
    }

    public Reward ReclaimReward()
    {
        Reward rewardObtained = BoxRewardLogic.instance.PickReward();

        switch (rewardObtained.rewardType)
        {
            case (RewardType.classic):
                // Stores the unlocked runner's name as the reward id, or null when no runner is
                // left locked.
                rewardObtained.id = UnlockRandomRunner(Category.classic);
                break;

            case RewardType.coins:
                ResourcesManager.instance.Coins += rewardObtained.quantity;
                Debug.Log("Added more coins: + " + rewardObtained.quantity);
                break;

            case RewardType.kulumutxu:
                ResourcesManager.instance.Kulumutxu += rewardObtained.quantity;
                Debug.Log("Added more kulumutxu: + " + rewardObtained.quantity);
                break;
        }

        return rewardObtained;
    }

    public Reward ReclaimBox()
    {
        Reward rewardObtained = ReclaimReward();
        hasBox = false;

        return rewardObtained;
    }

    public Reward ReclaimSuperheroBox()
    {
        Reward rewardObtained = new Reward();
        rewardObtained.rewardType = RewardType.superhero;
        // The id is the superhero unlocked, or null when nothing is locked.
        rewardObtained.id = UnlockRandomRunner(Category.superhero);

        hasBox = false;

        return rewardObtained;
    }

    public Reward ReclaimCelebrityBox()
    {
        Reward rewardObtained = new Reward();
        rewardObtained.rewardType = RewardType.celebrity;
        rewardObtained.id = UnlockRandomRunner(Category.celebrities);

        hasBox = false;

        return rewardObtained;
    }

    public Reward ReclaimDailyPrize()
    {
        Reward rewardObtained = ReclaimReward();
        // Restarts the daily countdown at its full length in seconds.
        timerDailyReward = timeToUnlockDailyReward;

        return rewardObtained;
    }

    public void ReduceUnlockTimeBox()
    {
        // The handler is attached before the ad is shown so its completion is caught; the handler
        // then detaches itself, so one ad gives one reduction.
        AdsManager.Instance.OnAdShowComplete += ApplyReduceTimeUnlock;
        AdsManager.Instance.ShowRewardedVideoAd();
    }

    public void ReduceUnlockDailyBox()
    {
        AdsManager.Instance.OnAdShowComplete += ApplyReduceTimeDailyUnlock;
        AdsManager.Instance.ShowRewardedVideoAd();
    }

    public void ApplyReduceTimeUnlock()
    {
        timerBox -= timeToReduceUnlockTimeBox;
        AdsManager.Instance.OnAdShowComplete -= ApplyReduceTimeUnlock;
        PlayerDataLogic.instance.SaveData();
    }

    public void ApplyReduceTimeDailyUnlock()
    {
        timerDailyReward -= timeToReduceUnlockDailyReward;
        AdsManager.Instance.OnAdShowComplete -= ApplyReduceTimeDailyUnlock;
        PlayerDataLogic.instance.SaveData();
    }

    public void OnSwitchToAuthClicked()
    {
        // Detaching first keeps repeated clicks from attaching the handlers twice.
        IdentityManager.Instance.OnSwitchComplete -= OnSwitchCompleted;
        IdentityManager.Instance.OnSwitchFail -= OnSwitchFailed;

        IdentityManager.Instance.OnSwitchComplete += OnSwitchCompleted;
        IdentityManager.Instance.OnSwitchFail += OnSwitchFailed;
        IdentityManager.Instance.SwitchToAuthenticated(typeof(PlayerDataLogic.PlayerData));
        IdentityManager.Instance.calculateGameValue = PlayerDataLogic.instance.WorthCalculator;
    }

    private void OnSwitchCompleted(object playerData)
    {
        Debug.Log("Switch to authenticated completed.");
        IdentityManager.Instance.OnSwitchComplete -= OnSwitchCompleted;
        IdentityManager.Instance.OnSwitchFail -= OnSwitchFailed;

        // A null result (neither side has a saved game) keeps the current data; game data is only
        // rebuilt and saved from a non-null result.
        PlayerDataLogic.instance.playerData = (PlayerDataLogic.PlayerData) playerData ?? PlayerDataLogic.instance.playerData;

        if (playerData != null)
        {
            PlayerDataLogic.instance.BuildGameDataFromPlayerData();
            PlayerDataLogic.instance.SaveData();
        }

        PlayerPrefs.SetInt("ConnectedAsAuthorized", 1);
    }

    private void OnSwitchFailed(string failMessage)
    {
        IdentityManager.Instance.OnSwitchComplete -= OnSwitchCompleted;
        IdentityManager.Instance.OnSwitchFail -= OnSwitchFailed;

        Debug.Log("Switch to authenticated fail: " + failMessage);
    }

    void OnResetedGame()
    {
        resetGame = true;
    }

    void OnFinishedGame()
    {
        // Distance is truncated, so 1234.9 counts as 1234; a record of 1200 is then replaced and
        // saved, while an equal distance is not.
        int currentDistance = (int)GameController.instance.distance;

        if (recordPlayer < currentDistance)
        {
            recordPlayer = currentDistance;
            PlayerDataLogic.instance.playerData.recordPlayer = recordPlayer;
            PlayerDataLogic.instance.SaveData();
        }
    }

    void OnWasReset()
    {
        StartCoroutine("WaitReset");
    }

    IEnumerator WaitReset()
    {
        // Real-time wait, so the one-second delay runs even while the time scale is paused;
        // resetGame stays true until it ends.
        yield return new WaitForSecondsRealtime(1f);
        resetGame = false;
    }
}
