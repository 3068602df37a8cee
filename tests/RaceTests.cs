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
        var hill = Host.Find("Backgrounds/Hills").transform.GetChild(0);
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
    // plays the jump whose events lift, hold, drop and land the runner, who then runs again.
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

        Host.Click("Jump");
        var jump = Player.GetComponent<PlayerJump>();
        var skin = Player.GetComponentInChildren<Spine.Unity.SkeletonAnimation>();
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
}
