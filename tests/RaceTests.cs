using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class RaceTests : TestBase
{
    static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
    static GameController Game => GameController.instance;
    static GameObject Player => Host.Find("Player");
    static PlayerMovement Movement => Player.GetComponent<PlayerMovement>();
    static ResourcesManager Resources => ResourcesManager.instance;
    static LibraryMissions Missions => LibraryMissions.instance;
    static bool Shown(string path) => Host.Find(path) != null;
    static int Active(string name) => Engine.Hierarchy().Count(g => g.activeInHierarchy && g.name.StartsWith(name));

    static FieldInfo Field(object o, string name)
    {
        for (var t = o as System.Type ?? o.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null) return f;
        }
        return null;
    }
    static T Get<T>(object o, string name) => (T)Field(o, name).GetValue(o is System.Type ? null : o);
    static void Set(object o, string name, object value) => Field(o, name).SetValue(o is System.Type ? null : o, value);
    static void Call(object o, string name, params object[] args) => o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, args);

    /// <summary>Plays from the menu: Play, as a user would, with the tutorial done or not.</summary>
    static void Race(bool tutorialDone = true, int seed = 1)
    {
        StartTo("MainMenu");
        PlayerDataLogic.instance.playerData.tutorialDone = tutorialDone;
        Random.InitState(seed);
        Host.Click("Play");
        RunUntil(() => Scene == "Game", 5);
        Engine.Run(0.5f);
    }

    static void Die() => RunUntil(() => Shown("ContinueMenu"), 60);

    // Job 1: the race starts with the selected runner's skin, the distance grows and shows padded,
    // the runner settles at its column, backgrounds scroll and the spawners bring the biome's boxes,
    // runners and coins.
    [Fact]
    public void TheRaceRunsWithTheSelectedSkinAndSpawnsFromTheBiome()
    {
        Race();
        var hill = Host.Find("Backgrounds/Hills").transform.Cast<Transform>().First();
        float hillX = hill.position.x;
        Engine.Run(5);

        var skin = Player.GetComponentInChildren<PlayerGraphics>();
        Assert.StartsWith(LibraryRunners.instance.GetSelectedRunner().nameId, skin.name);
        Assert.InRange(Game.distance, 50, 60);
        Assert.Contains("Canvas/HUD/Distance: \"<#FFFFFF5F>" + new string('0', 7 - ((int)Game.distance).ToString().Length) + "</color>" + (int)Game.distance + "m\"", Host.Screen());
        Assert.Equal(3, Get<int>(Movement, "currentPosition"));
        Assert.InRange(Player.transform.position.x, -0.1f, 0.1f);
        Assert.NotEqual(hillX, hill.position.x);
        Assert.Equal("City(Clone)", Game.currentBiome.name);
        Assert.True(Active("Coin(Clone)") > 0);
        RunUntil(() => Active("CityBox") > 0 && Active("Runner") > 0, 5);
        AssertNoErrors();
    }

    // Job 2: a swipe on the left half and the lane scrollbar each move one lane; the jump button
    // plays the jump whose events lift, hold, drop and land the runner, who then runs again, also
    // after the skin has been disabled and enabled.
    [Fact]
    public void SwipeAndScrollbarChangeLaneAndTheJumpButtonJumps()
    {
        Race();
        Host.Swipe("up");
        Assert.Equal(PlayerMovement.Lane.UP, Get<int>(Movement, "currentLane"));
        Host.Execute("scroll 0.1");
        Engine.Run(1);
        Assert.Equal(PlayerMovement.Lane.MIDDLE, Get<int>(Movement, "currentLane"));
        Assert.InRange(Player.transform.position.z, -0.01f, 0.01f);

        var skin = Player.GetComponentInChildren<Spine.Unity.SkeletonAnimation>();
        skin.gameObject.SetActive(false);
        skin.gameObject.SetActive(true);
        Host.Click("Jump");
        var jump = Player.GetComponent<PlayerJump>();
        Assert.True(jump.isJumping);
        Assert.Equal("jump", skin.state.GetCurrent(0).Animation.Name);
        Engine.Run(0.15f);
        Assert.True(Player.transform.position.y > 0.3f);
        Engine.Run(1);
        Assert.False(jump.isJumping);
        Assert.Equal(0, Player.transform.position.y);
        Assert.Equal("run", skin.state.GetCurrent(0).Animation.Name);
        AssertNoErrors();
    }

    // Job 3: boxes push the runner back, the bulls follow its column and catch it, and the continue
    // menu opens with the first cost.
    [Fact]
    public void BoxesPushTheRunnerBackUntilTheBullsCatchIt()
    {
        Race();
        float bullsX = Game.bulls.position.x;
        Die();

        Assert.True(Get<int>(Movement, "currentPosition") <= 1);
        Assert.True(Game.bulls.position.x > bullsX);
        Assert.Equal(0, Time.timeScale);
        var screen = Host.Screen();
        Assert.Contains("Canvas/ContinueMenu/KulumutxuCount: \"x10\"", screen);
        Assert.Contains("Canvas/ContinueMenu/Kulumutxu/Label: \"Use 1 kulumutxu\"", screen);
        AssertNoErrors();
    }

    // Job 4: coins fly to the HUD and add to the purse; a kulumutxu adds one and shows its panel.
    [Fact]
    public void CoinsAndKulumutxuArePickedUp()
    {
        Race();
        int coins = Resources.Coins;
        RunUntil(() => Resources.Coins > coins, 10);
        Assert.Contains("Canvas/HUD/CoinIcon/Coins: \"<#FFB4005F>00000</color><#FFB400FF>1</color>\"", Host.Screen());

        var kulumutxu = Get<GameObject[]>(Object.FindObjectOfType<Spawner>(), "powerUpPrefab").Single(p => p.GetComponent<Kulumutxu>());
        Object.Instantiate(kulumutxu, Player.transform.position + Vector3.right * 2, Quaternion.identity);
        Engine.Run(0.6f);
        Assert.Equal(11, Resources.Kulumutxu);
        Assert.Contains("Canvas/KulumutxuPanel/Count: \"x11\"", Host.Screen());
        AssertNoErrors();
    }

    // Job 4 and GameController's power-up ends: the panel spends a stored power-up (count drops and
    // is saved); it acts, the slider drains, and it ends by distance (sprint) or time.
    [Theory]
    [InlineData("Shield", 0)]
    [InlineData("Sprint", 10)]
    [InlineData("Magnet", 9)]
    [InlineData("Whistle", 9)]
    public void ThePowerUpPanelSpendsAStoredPowerUpThatActsAndEnds(string name, float lasts)
    {
        Race();
        var count = Host.Find("PowerUpPanel/" + name + "/Count").GetComponent<UnityEngine.UI.Text>();
        Host.Click("PowerUpPanel/" + name);
        Assert.Equal("x0", count.text);
        Assert.Equal(0, Get<int>(PlayerDataLogic.instance.playerData, name.ToLower()));
        Assert.NotNull(Host.Find("Player/" + name + "Visual(Clone)"));
        if (name == "Shield")
        {
            Assert.True(Movement.shieldUp);
            // The use closed the panel; shown again, it offers what is still in stock.
            var panel = count.transform.parent.parent.gameObject;
            Assert.False(panel.activeSelf);
            GuiManager.instance.ShowPanel(panel);
            Assert.False(Host.Find("PowerUpPanel/Shield").GetComponent<UnityEngine.UI.Button>().interactable);
            Assert.True(Host.Find("PowerUpPanel/Sprint").GetComponent<UnityEngine.UI.Button>().interactable);
            return;
        }
        Engine.Run(1);
        float value = Host.Find("PowerUpSlider").GetComponent<UnityEngine.UI.Slider>().value;
        Assert.InRange(value, 0.5f, 0.95f);
        Assert.Equal(name == "Sprint", Movement.invincible);
        Assert.Equal(name == "Sprint" ? 10 : 5, Game.currentGameSpeed);
        if (name == "Whistle") RunUntil(() => Object.FindObjectsOfType(typeof(Runner)).Cast<Runner>().Any(r => r.GetComponent<CapsuleCollider>().height == 11), 5);
        if (name == "Magnet") Assert.Contains(Object.FindObjectsOfType(typeof(Coin)).Cast<Coin>(), c => Get<bool>(c, "magnetActive"));
        Engine.Run(lasts);
        Assert.Null(Host.Find("PowerUpSlider"));
        Assert.False(Movement.invincible);
        Assert.Equal(5, Game.currentGameSpeed);
        AssertNoErrors();
    }

    // Job 5: runners that touch the player follow it; at the bullring the followers turn into heads
    // that fly to the runner count, every 50 give a box, and the biome changes after.
    [Fact]
    public void FollowersAreDeliveredAtTheBullringAndTheBiomeChanges()
    {
        Race();
        var followers = Player.GetComponent<FollowersPositions>();
        RunUntil(() => followers.aliveFollowers.Count > 0, 15);
        GameLogic.instance.followersCounted = 49;
        Game.distance = 440;
        RunUntil(() => Shown("RunnerCount") && GameLogic.instance.hasBox, 8);
        Engine.Run(2);

        Assert.Equal(0, GameLogic.instance.followersCounted);
        Assert.Empty(followers.aliveFollowers);
        Assert.Equal("00001", Get<UnityEngine.UI.Text>(InGameMenuScreen.instance, "runnerCountText").text);
        Assert.NotEqual("City(Clone)", Game.currentBiome.name);
        AssertNoErrors();
    }

    // Job 6: continue paying kulumutxu (1, then 2 for the second death, when the video is no longer
    // offered), then Finish shows the coins and distance, keeps the record; Home and Retry leave.
    [Theory]
    [InlineData("Home", "MainMenu")]
    [InlineData("Retry", "Game")]
    public void ContinueWithKulumutxuThenFinishKeepsTheRecordAndLeaves(string button, string scene)
    {
        Race();
        Die();
        Host.Click("ContinueMenu/Kulumutxu");
        Engine.Run(1);
        Assert.False(Shown("ContinueMenu"));
        Assert.True(Game.inGame);
        Assert.Equal(9, PlayerDataLogic.instance.playerData.kulumutxu);
        AssertNoErrors();

        Die();
        Assert.Contains("Canvas/ContinueMenu/Kulumutxu/Label: \"Use 2 kulumutxu\"", Host.Screen());
        Assert.False(Shown("ContinueMenu/Video"));
        int coins = Resources.Coins;
        Host.Click("ContinueMenu/Finish2");
        RunUntil(() => Shown("FinishMenu"), 5);

        var screen = Host.Screen();
        Assert.Contains("Canvas/FinishMenu/Distance: \"" + (int)Game.distance + "m\"", screen);
        Assert.Contains("Canvas/FinishMenu/Coins: \"" + coins + "\"", screen);
        Assert.Equal((int)Game.distance, PlayerDataLogic.instance.playerData.recordPlayer);
        Host.Click("FinishMenu/" + button);
        RunUntil(() => Scene == scene && Time.timeScale == 1, 3);
        Engine.Run(1);
        Assert.InRange(Game != null ? Game.distance : 1, 1, 15);
    }

    // Job 6: pause stops the race until Resume.
    [Fact]
    public void PauseStopsTheRaceUntilResume()
    {
        Race();
        Host.Click("Pause");
        float distance = Game.distance;
        Engine.Run(1);
        Assert.Equal(distance, Game.distance);
        Assert.True(Shown("PauseMenu/Resume"));

        Host.Click("PauseMenu/Resume");
        Engine.Run(1);
        Assert.False(Shown("PauseMenu"));
        Assert.True(Game.distance > distance + 5);
        AssertNoErrors();
    }

    // The scenery recycles each element that leaves the screen one gap behind the element before
    // it, so the row stays as long as it was; a debug scenery only shows its two rows and stands.
    [Fact]
    public void TheSceneryRecyclesItsElementsBehindTheLastOne()
    {
        Race();
        Movement.invincible = true; // no box ends the race before the scenery has recycled
        var scenery = Host.Find("Backgrounds/Scenery").transform;
        Engine.Run(20);
        var xs = scenery.Cast<Transform>().Select(t => t.position.x).OrderBy(x => x).ToList();
        Assert.InRange(xs.Last() - xs.First(), 5, 6 * 7);

        var debug = Build.Obj("DebugScenery", scenery.parent.gameObject);
        debug.SetActive(false);
        Build.Add<RandomBackgroundElement>(debug, new { debugMode = true, backgroundPrefab = new[] { scenery.Cast<Transform>().First() }, repeatNumber = 6 });
        debug.SetActive(true);
        Engine.Run(1);
        Assert.Equal(2, debug.transform.childCount);
        AssertNoErrors();
    }

    // Job 6: the continue cost; too few kulumutxu open the shop, a video continues the first death.
    [Theory]
    [InlineData("Kulumutxu", 1, true, 0)]
    [InlineData("Kulumutxu", 0, false, 0)]
    [InlineData("Video", 0, true, 0)]
    public void ContinuePaysKulumutxuOrWatchesAVideo(string button, int kulumutxu, bool resumes, int left)
    {
        Race();
        Resources.Kulumutxu = kulumutxu;
        Die();
        Host.Click("ContinueMenu/" + button);
        Engine.Run(2);

        Assert.Equal(resumes, Game.inGame);
        Assert.Equal(!resumes, Shown("ShopPanel"));
        Assert.Equal(left, Resources.Kulumutxu);
        AssertNoErrors();
    }

    // Job 7: the first race stops until a swipe, then at the first box until a jump; then the
    // power-up panel shows and tutorialDone is saved. The box jumped counts once for a Jumper mission.
    [Fact]
    public void TheTutorialWaitsForASwipeAndAJump()
    {
        Race(tutorialDone: false);
        var jumper = Missions.actionMissionList.First(m => m.type == MissionType.JumpBoxes);
        (Missions.currentActionMission, jumper.goal, jumper.progress) = (jumper, 10, 0);
        Engine.Run(1);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Shown("Tutorial/Swipe"));
        Assert.False(Shown("PowerUpPanel"));

        Host.Swipe("down");
        RunUntil(() => Shown("Tutorial/Touch"), 15);
        Assert.Equal(0, Time.timeScale);
        Host.Click("Jump");
        Engine.Run(0.5f);

        Assert.Equal(1, Time.timeScale);
        Assert.True(Shown("PowerUpPanel"));
        Assert.False(Shown("Tutorial"));
        Assert.True(PlayerDataLogic.instance.playerData.tutorialDone);
        Engine.Run(2);
        Assert.Equal(1, jumper.progress);
        AssertNoErrors();
    }

    // Job 8: the current missions progress from the race; completed ones pay at the finish and
    // are drawn anew.
    [Fact]
    public void MissionsProgressInTheRaceAndPayAtTheFinish()
    {
        StartTo("MainMenu");
        var meters = Missions.meterMissionList.First(m => m.type == MissionType.Meters);
        var coins = Missions.resourceMissionList.First(m => m.type == MissionType.PickCoinsOneRace);
        var power = Missions.actionMissionList.First(m => m.type == MissionType.UsePowerUp);
        (Missions.currentMeterMission, meters.goal, meters.progress) = (meters, 1000, 950);
        (Missions.currentResourceMission, coins.goal, coins.progress) = (coins, 100, 7);
        (Missions.currentActionMission, power.goal, power.progress) = (power, 1, 0);
        PlayerDataLogic.instance.playerData.tutorialDone = true;
        Host.Click("Play");
        RunUntil(() => Scene == "Game", 5);
        Host.Click("PowerUpPanel/Magnet");
        RunUntil(() => Resources.Coins > 100, 10);
        Assert.Equal(1, coins.progress);
        Die();
        Assert.Equal(1000, meters.progress);
        Assert.Equal(1, power.progress);

        int purse = Resources.Coins;
        Host.Click("ContinueMenu/Finish");
        RunUntil(() => Shown("FinishMenu"), 5);
        Assert.Equal(purse + 200 + 100, Resources.Coins);
        Assert.Same(coins, Missions.currentResourceMission);
        Assert.Equal(0, Missions.currentMeterMission.progress + Missions.currentActionMission.progress);
        Assert.Equal(purse + 300, PlayerDataLogic.instance.playerData.coins);
        AssertNoErrors();
    }

    // PlayerMovement: a hit pushes back a column and gives immuneTime (1 s) of immunity; a shield
    // absorbs one hit with no immunity after; a sprint makes the runner invincible. Columns step
    // forward again after timeToUpdatePosition (10 s), up to maxPosition.
    [Theory]
    [InlineData("", 0.5f, 2, 2)]
    [InlineData("", 1.2f, 2, 1)]
    [InlineData("Shield", 0.1f, 3, 2)]
    [InlineData("Sprint", 1.2f, 3, 3)]
    public void HitsPushBackUnlessImmuneShieldedOrSprinting(string powerUp, float gap, int afterFirst, int afterSecond)
    {
        Race();
        if (powerUp != "") Host.Click("PowerUpPanel/" + powerUp);
        Engine.Run(1.2f);
        Call(Movement, "ObstacleCollision");
        Assert.Equal(afterFirst, Get<int>(Movement, "currentPosition"));
        Engine.Run(gap);
        Call(Movement, "ObstacleCollision");
        Assert.Equal(afterSecond, Get<int>(Movement, "currentPosition"));
        Assert.False(Movement.shieldUp);
    }

    [Fact]
    public void ASprintFromABackColumnPutsTheRunnerAtTheFrontAndTheBullsFollow()
    {
        Race();
        Engine.Run(1.2f);
        float front = Player.transform.position.x, bulls = Host.Find("Bulls").transform.position.x;
        Call(Movement, "ObstacleCollision");
        Engine.Run(1.5f);
        Assert.True(Player.transform.position.x < front - 1);
        Host.Click("PowerUpPanel/Sprint");
        Engine.Run(3);
        Assert.Equal(3, Get<int>(Movement, "currentPosition"));
        Assert.Equal(front, Player.transform.position.x, 0.05f);
        Assert.Equal(bulls, Host.Find("Bulls").transform.position.x, 0.05f);
        Assert.Contains("PlayerPosition: 3", Host.Find("DebugText").GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void TheRunnerStepsForwardAColumnEachIntervalUpToTheMaximum()
    {
        Race();
        foreach (var s in Object.FindObjectsOfType(typeof(Spawner))) Set(s, "spawnEnable", false);
        Engine.Run(1.2f);
        Call(Movement, "ObstacleCollision");
        Engine.Run(9.5f);
        Assert.Equal(2, Get<int>(Movement, "currentPosition"));
        Engine.Run(1);
        Assert.Equal(3, Get<int>(Movement, "currentPosition"));
        Engine.Run(10.5f);
        Assert.Equal(3, Get<int>(Movement, "currentPosition"));
    }

    // GameController: the bullring comes 60 m before its point (500), the next point is
    // 500 + 500 + 250 * count after it.
    [Fact]
    public void BullringsComeBeforeTheirGrowingPoints()
    {
        Race();
        Game.distance = 435;
        Engine.Frame();
        Assert.Equal(0, Active("Bullring"));
        Game.distance = 440;
        Engine.Frame();
        Assert.Equal(1, Active("Bullring"));
        Assert.Equal(1250f, Get<float>(Game, "nextBullringPoint"));
        Game.distance = 1190;
        Engine.Frame();
        Assert.Equal(2250f, Get<float>(Game, "nextBullringPoint"));
    }

    // Spawner: one item per call after the shared cooldown (0.4 s), in the order obstacle, runner,
    // coin, then a power-up once the distance passes its threshold.
    [Fact]
    public void TheSpawnerBringsOneItemAtATimeInItsOrder()
    {
        Race();
        var spawners = Object.FindObjectsOfType(typeof(Spawner)).Cast<Spawner>().ToArray();
        foreach (var s in spawners.Skip(1)) Set(s, "spawnEnable", false);
        foreach (var f in new[] { "lastSpawnTime", "lastObstacleSpawnTime", "lastRunnerSpawnTime", "lastCoinSpawnTime" })
            Set(spawners[0], f, 0f);
        Set(typeof(Spawner), "lastPowerUpSpawnDistance", 0f);
        var powerUps = new[] { "Shield(", "Sprint(", "Magnet(", "Whistle(", "Kulumutxu(" };
        int Count(string name) => name == "PowerUp" ? powerUps.Sum(Active) : Active(name);
        var counts = new[] { "CityBox", "Runner(Clone)", "Coin(Clone)", "PowerUp" }.ToDictionary(n => n, Count);

        foreach (var item in counts.Keys.ToArray())
        {
            Engine.Frame();
            foreach (var other in counts.Keys) Assert.Equal(counts[other] + (other == item ? 1 : 0), Count(other));
            counts[item]++;
            Engine.Run(0.3f);
            Assert.Equal(counts.Values.Sum(), counts.Keys.Sum(Count));
            Engine.Run(0.1f);
        }
    }

    // Missions: progress clamps at the goal and at 0; the single-race and streak kinds reset, but a
    // completed mission keeps its progress.
    [Theory]
    [InlineData(MissionType.Meters, 100, "run 150", 100)]
    [InlineData(MissionType.Meters, 100, "run 150, start", 100)]
    [InlineData(MissionType.MetersOneRace, 500, "run 40, start", 0)]
    [InlineData(MissionType.MetersWithoutJumpOneRace, 500, "run 40, jump, run 25", 25)]
    [InlineData(MissionType.MetersWithoutChangingRailOneRace, 500, "run 40, lane", 0)]
    [InlineData(MissionType.MetersWithoutPickCoins, 500, "run 40, coin", 0)]
    [InlineData(MissionType.AvoidBoxes, 10, "avoid, hit, hit", 0)]
    [InlineData(MissionType.JumpBoxesOneRace, 3, "leap, leap, start", 0)]
    public void MissionProgressClampsAndResets(MissionType type, int goal, string steps, float progress)
    {
        StartTo("MainMenu");
        var mission = Missions.meterMissionList.Concat(Missions.resourceMissionList).Concat(Missions.actionMissionList).First(m => m.type == type);
        mission.goal = goal;
        mission.progress = 0;
        foreach (var step in steps.Split(", "))
        {
            var words = step.Split(' ');
            switch (words[0])
            {
                case "run": Call(Missions, "OnDistanceRan", float.Parse(words[1])); break;
                case "start": Call(Missions, "OnStartedGame"); break;
                case "jump": Call(Missions, "OnPlayerJumped"); break;
                case "lane": Call(Missions, "OnChangedLane"); break;
                case "coin": Call(Missions, "OnCoinTriggered"); break;
                case "avoid": Call(Missions, "OnBoxAvoided"); break;
                case "hit": Call(Missions, "OnBoxCollided"); break;
                case "leap": Call(Missions, "OnBoxJumped"); break;
            }
        }
        Assert.Equal(progress, mission.progress);
    }
}
