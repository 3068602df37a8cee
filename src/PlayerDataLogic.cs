/*
 * Keeps a persistent singleton that holds a snapshot of player progress and copies it to and from
 * the live game managers. SaveData first gathers values from GuiManager, ResourcesManager,
 * GameLogic, LibraryRunners and LibraryMissions into playerData, then passes it to
 * IdentityManager. LoadAndBuildData asks IdentityManager to load; on success it replaces
 * playerData and pushes the values back out. A new PlayerData supplies the starting values for new
 * players and for ResetData. WorthCalculator prices any snapshot using fixed values per item.
 */
using UnityEngine;
using FenbeTec;
using System.Collections.Generic;
using System;
public class PlayerDataLogic : MonoBehaviour {
    /// <summary>
    /// Saved state of one runner, matched to LibraryRunners entries by nameId.
    /// </summary>
    public class RunnerId
    {
        public string nameId;
        public bool selected;
        public bool unlocked;

        public RunnerId()
        {
            nameId = string.Empty;
            selected = false;
            unlocked = false;
        }
        public RunnerId(string nameIn, bool selectedIn, bool unlockedIn)
        {
            nameId = nameIn;
            selected = selectedIn;
            unlocked = unlockedIn;
        }
    }

    /// <summary>
    /// nameId holds a MissionType name as text; an empty string means no mission is stored, and
    /// loading skips it.
    /// </summary>
    public class MissionId
    {
        public string nameId;
        public float progress;
        public int goal;

        public MissionId()
        {
            nameId = string.Empty;
            progress = 0;
            goal = 0;
        }
        public MissionId(string nameIn, int progressIn, int goalIn)
        {
            nameId = nameIn;
            progress = progressIn;
            goal = goalIn;
        }
    }

    /// <summary>
    /// The defaults are the starting inventory: 100 coins, 10 kulumutxu and one of each power-up.
    /// lastTimeChecked is set to epoch milliseconds at creation.
    /// </summary>
    public class PlayerData
    {
        public bool muteMusic;
        public bool muteSFX;
        public int coins;
        public int kulumutxu;
        public bool hasBox;
        public float timerBox;
        public float timerDailyReward;
        public long lastTimeChecked;
        public int recordPlayer;
        public int superheroBoxes;
        public int celebritiesBoxes;
        public int magnet;
        public int shield;
        public int sprint;
        public int whistle;
        public bool tutorialDone;
        public int followersCounted;
        public MissionId currentMissionMeter;
        public MissionId currentMissionResource;
        public MissionId currentMissionAction;

        public List<RunnerId> runnerIds = new List<RunnerId>();

        public PlayerData()
        {
            muteMusic = false;
            muteSFX = false;
            coins = 100;
            kulumutxu = 10;
            runnerIds = new List<RunnerId>();
            hasBox = false;
            timerBox = 0;
            timerDailyReward = 0;
            lastTimeChecked = PriledexUtils.CalculateEpochMillis(DateTime.UtcNow);
            recordPlayer = 0;
            superheroBoxes = 0;
            celebritiesBoxes = 0;
            magnet = 1;
            shield = 1;
            sprint = 1;
            whistle = 1;
            tutorialDone = false;
            followersCounted = 0;
            currentMissionMeter = new MissionId(); 
            currentMissionResource = new MissionId();
            currentMissionAction = new MissionId();
        }
    }

    public static PlayerDataLogic instance;
    public PlayerData playerData;

    void Awake()
    {
        // Destroy takes effect at the end of the frame, so the rest of Awake still runs on a
        // duplicate.
        if(instance == null)
            instance = this;
        else if(instance != this)
            Destroy(gameObject);

        DontDestroyOnLoad(this);

        playerData = new PlayerData();
    }
    /// <summary>
    /// Pushes the snapshot into the managers; the reverse of BuildPlayerDataFromGameData.
    /// </summary>
    public void BuildGameDataFromPlayerData()
    {

        GuiManager.instance.MuteMusic = playerData.muteMusic;
        GuiManager.instance.MuteSFX = playerData.muteSFX;

        ResourcesManager.instance.Coins = playerData.coins;
        ResourcesManager.instance.Kulumutxu = playerData.kulumutxu;
        ResourcesManager.instance.SuperheroBoxes = playerData.superheroBoxes;
        ResourcesManager.instance.CelebrityBoxes = playerData.celebritiesBoxes;
        ResourcesManager.instance.Magnet = playerData.magnet;
        ResourcesManager.instance.Shield = playerData.shield;
        ResourcesManager.instance.Sprint = playerData.sprint;
        ResourcesManager.instance.Whistle = playerData.whistle;

        GameLogic.instance.followersCounted = playerData.followersCounted;
        GameLogic.instance.timerBox = playerData.timerBox;
        GameLogic.instance.timerDailyReward = playerData.timerDailyReward;
        GameLogic.instance.lastTimeChecked = playerData.lastTimeChecked;
        GameLogic.instance.hasBox = playerData.hasBox;
        GameLogic.instance.recordPlayer = playerData.recordPlayer;

        // Runners are matched by nameId. Saved runners that have no library entry are ignored, and
        // library runners that were not saved keep their current flags.
        for(int i = 0; i < playerData.runnerIds.Count; ++i)
        {
            for (int j = 0; j < LibraryRunners.instance.runnerList.Count; ++j)
            {
                if(playerData.runnerIds[i].nameId == LibraryRunners.instance.runnerList[j].nameId )
                {
                    LibraryRunners.instance.runnerList[j].unlocked = playerData.runnerIds[i].unlocked;
                    LibraryRunners.instance.runnerList[j].selected = playerData.runnerIds[i].selected;
                }
            }
        }

        if(playerData.currentMissionMeter.nameId != string.Empty)
        {
            // Enum.Parse throws ArgumentException if the stored name is not a MissionType member.
            LibraryMissions.instance.currentMeterMission.type = (MissionType)Enum.Parse(typeof(MissionType), playerData.currentMissionMeter.nameId);
            LibraryMissions.instance.currentMeterMission.progress = playerData.currentMissionMeter.progress;
            LibraryMissions.instance.currentMeterMission.goal = playerData.currentMissionMeter.goal;
        }

        if(playerData.currentMissionAction.nameId != string.Empty)
        {
            LibraryMissions.instance.currentActionMission.type = (MissionType)Enum.Parse(typeof(MissionType), playerData.currentMissionAction.nameId);
            LibraryMissions.instance.currentActionMission.progress = playerData.currentMissionAction.progress;
            LibraryMissions.instance.currentActionMission.goal = playerData.currentMissionAction.goal;
        }

        if(playerData.currentMissionResource.nameId != string.Empty)
        {
            LibraryMissions.instance.currentResourceMission.type = (MissionType)Enum.Parse(typeof(MissionType), playerData.currentMissionResource.nameId);
            LibraryMissions.instance.currentResourceMission.progress = playerData.currentMissionResource.progress;
            LibraryMissions.instance.currentResourceMission.goal = playerData.currentMissionResource.goal;
        }
    }

    /// <summary>
    /// Pulls current values from the managers into playerData. lastTimeChecked is stamped with the
    /// current time, not taken from GameLogic.
    /// </summary>
    public void BuildPlayerDataFromGameData()
    {
        playerData.muteMusic = GuiManager.instance.MuteMusic;
        playerData.muteSFX = GuiManager.instance.MuteSFX;
        playerData.coins = ResourcesManager.instance.Coins;
        playerData.kulumutxu = ResourcesManager.instance.Kulumutxu;
        playerData.superheroBoxes = ResourcesManager.instance.SuperheroBoxes;
        playerData.celebritiesBoxes = ResourcesManager.instance.CelebrityBoxes;
        playerData.magnet = ResourcesManager.instance.Magnet;
        playerData.shield = ResourcesManager.instance.Shield;
        playerData.sprint = ResourcesManager.instance.Sprint;
        playerData.whistle = ResourcesManager.instance.Whistle;
        playerData.followersCounted = GameLogic.instance.followersCounted;
        playerData.timerBox = GameLogic.instance.timerBox;
        playerData.timerDailyReward = GameLogic.instance.timerDailyReward;
        playerData.hasBox = GameLogic.instance.hasBox;
        playerData.recordPlayer = GameLogic.instance.recordPlayer;
        playerData.lastTimeChecked = PriledexUtils.CalculateEpochMillis(DateTime.UtcNow);

        playerData.runnerIds.Clear();

        // The list was cleared above, so alreadyAdded only catches library entries that share a
        // nameId; such entries merge into one record, and the last one's flags win.
        for(int i = 0; i < LibraryRunners.instance.runnerList.Count; ++i)
        {
            bool alreadyAdded = false;
            for (int j = 0; j < playerData.runnerIds.Count; ++j)
            {
                if(playerData.runnerIds[j].nameId == LibraryRunners.instance.runnerList[i].nameId)
                {
                    alreadyAdded = true;
                    playerData.runnerIds[j].unlocked = LibraryRunners.instance.runnerList[i].unlocked;
                    playerData.runnerIds[j].selected = LibraryRunners.instance.runnerList[i].selected;
                }
            }

            if(alreadyAdded == false)
            {
                playerData.runnerIds.Add(new RunnerId(LibraryRunners.instance.runnerList[i].nameId,
                                                     LibraryRunners.instance.runnerList[i].selected,
                                                     LibraryRunners.instance.runnerList[i].unlocked));
            }
        }

        // ToString writes the enum name that Enum.Parse reads back on load, so after a save nameId
        // is never empty.
        playerData.currentMissionMeter.nameId = LibraryMissions.instance.currentMeterMission.type.ToString() ;
        playerData.currentMissionMeter.progress = LibraryMissions.instance.currentMeterMission.progress;
        playerData.currentMissionMeter.goal = LibraryMissions.instance.currentMeterMission.goal;

        playerData.currentMissionAction.nameId = LibraryMissions.instance.currentActionMission.type.ToString();
        playerData.currentMissionAction.progress = LibraryMissions.instance.currentActionMission.progress;
        playerData.currentMissionAction.goal = LibraryMissions.instance.currentActionMission.goal;

        playerData.currentMissionResource.nameId = LibraryMissions.instance.currentResourceMission.type.ToString();
        playerData.currentMissionResource.goal = LibraryMissions.instance.currentResourceMission.goal;
        playerData.currentMissionResource.progress = LibraryMissions.instance.currentResourceMission.progress;
    }

    public void SaveData()
    {
        Debug.Log("Saving data");
        // Rebuilding first makes the saved snapshot match the current game state.
        BuildPlayerDataFromGameData();
        IdentityManager.Instance.Save<PlayerData>(playerData);
    }

    public void LoadAndBuildData()
    {
        // Subscribing before calling Load means a success callback raised during Load is still
        // received.
        IdentityManager.Instance.OnGameLoadSuccess += OnGameLoadSucceeded;
        IdentityManager.Instance.Load(typeof(PlayerData));
    }

    public void OnGameLoadSucceeded(object loadFile)
    {
        // The cast throws InvalidCastException if the loaded object is not a PlayerData.
        playerData = (PlayerData)loadFile;
        IdentityManager.Instance.OnGameLoadSuccess -= OnGameLoadSucceeded;
        BuildGameDataFromPlayerData();
    }

    /// <summary>
    /// Example with a default PlayerData: 100 + 10*100 + 25 + 35 + 40 + 30 = 1230, plus 500 per box
    /// and per unlocked runner. The local playerData hides the field.
    /// </summary>
    public float WorthCalculator(object data)
    {
        float cash = 0;
        PlayerData playerData = (PlayerData)data;
        cash += playerData.coins;
        cash += playerData.kulumutxu * 100;
        cash += playerData.magnet * 25;
        cash += playerData.shield * 35;
        cash += playerData.sprint * 40;
        cash += playerData.whistle * 30;
        cash += playerData.superheroBoxes * 500;
        cash += playerData.celebritiesBoxes * 500;
        foreach(var item in playerData.runnerIds)
        {
            if(item.unlocked)
            {
                cash += 500;
            }
        }
        return cash;
    }

    public void ResetData()
    {
        playerData = new PlayerData();
        // The defaults reach the managers before the lists are cleared. SaveData then rebuilds
        // from the managers, so the saved runnerIds list is empty.
        BuildGameDataFromPlayerData();
        LibraryRunners.instance.runnerList.Clear();
        LibraryMissions.instance.actionMissionList.Clear();
        LibraryMissions.instance.meterMissionList.Clear();
        LibraryMissions.instance.resourceMissionList.Clear();
        PlayerPrefs.SetInt("ConnectedAsAuthorized",0);
        SaveData();
        // The application quits once IdentityManager reports a successful save.
        IdentityManager.Instance.OnGameSaveSuccess += ExitApplication;
    }

    private void ExitApplication()
    {
        Application.Quit();
    }
}
