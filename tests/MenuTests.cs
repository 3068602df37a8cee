/*
 * Drives the main menu through the test host and checks both what it shows and what it writes to
 * the guest save. Save writes a PlayerData file before the game starts, so a test begins from a
 * chosen state, and Saved reads the file back with the same serializer, so assertions cover what
 * persisted and not only the screen. Saves counts save log lines so a test can wait for the next
 * save. Random seeds pin each box reward and rate-me draw; the numbers in the comments are those
 * draws out of 100.
 */
using System;
using System.IO;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : TestBase
{
    static string Text(string path) => Host.Find(path).GetComponent<Text>().text;

    static bool Shown(string path) => Host.Find(path) != null;

    /// <summary>
    /// Turns an hh:mm:ss timer text into seconds, e.g. 01:02:05 gives 3600 + 120 + 5 = 3725; a text
    /// like Claim would throw when parsed.
    /// </summary>
    static int Seconds(string hhmmss)
    {
        var p = hhmmss.Split(':').Select(int.Parse).ToArray();
        return p[0] * 3600 + p[1] * 60 + p[2];
    }

    /// <summary>
    /// The guest player's save file under the test's data path, shared by Save and Saved.
    /// </summary>
    string SavePath => Path.Combine(dataPath, "savedgame_guest.xml");

    PlayerDataLogic.PlayerData Saved() =>
        (PlayerDataLogic.PlayerData)PriledexUtils.DeserializeObject(File.ReadAllBytes(SavePath), typeof(PlayerDataLogic.PlayerData));

    /// <summary>Writes a guest save, as a previous session would have left it.</summary>
    void Save(Action<PlayerDataLogic.PlayerData> set)
    {
        var data = new PlayerDataLogic.PlayerData();
        set(data);
        // The data directory may not exist yet in a fresh test, so it is created before writing.
        Directory.CreateDirectory(dataPath);
        File.WriteAllBytes(SavePath, PriledexUtils.SerializeObject(data, typeof(PlayerDataLogic.PlayerData)));
    }

    /// <summary>
    /// A test reads this count before an action and waits for it to grow, which marks the next
    /// save.
    /// </summary>
    int Saves => log.Count(l => l == "Saving data");

    /// <summary>
    /// Waits up to 20 seconds for the rewarded video that the reduce panels and shop videos need.
    /// </summary>
    static void WaitForVideo() => RunUntil(() => FenbeTec.AdsManager.Instance.IsRewardedVideoAdAvailable(), 20);

    static void ObtainBoxByCheat()
    {
        // The cheat panel starts hidden, so it is toggled open before ObtainBox is clicked.
        Host.Click("Cheats/ShowHide");
        Host.Click("Cheats/ObtainBox");
    }

    // 1. Countdowns
    [Fact]
    public void CountdownsShowTimeLeftAndTimeAwayIsTakenOffAtTheNextStart()
    {
        // The box has 300 seconds less than an hour left, the daily prize two hours, and the last
        // check was an hour ago. At start the hour comes off both: the box goes to -300 and shows
        // Claim with its flash, the daily prize to about 3600 with no flash.
        Save(d => { d.hasBox = true; d.timerBox = 3600 - 300; d.timerDailyReward = 7200; d.lastTimeChecked = PriledexUtils.CalculateEpochMillis(DateTime.UtcNow) - 3600000; });
        StartTo("MainMenu");

        // The hour away comes off to the second; the start itself plays about two more.
        Assert.InRange(Seconds(Text("DailyPrize/Timer")), 3600 - 4, 3600 - 1);
        Assert.False(Shown("DailyPrize/Flash"));
        Assert.Equal("Claim", Text("Box/Timer"));
        Assert.True(Shown("Box/Flash"));
        AssertNoErrors();
    }

    // 2. Claim a reward
    [Fact]
    public void DailyPrizeOpensTheRewardPanelAndOpeningClaimsAClassicRunner()
    {
        // Opening from the daily prize unlocks the drawn runner and saves it; a runner reward
        // shows its skin and hides the icon. After 4.6 seconds the panel is gone and the daily
        // timer restarts near a full day, 86400 seconds.
        StartTo("MainMenu");
        Host.Click("DailyPrize");
        Assert.True(Shown("RewardPanel/OpenBox"));

        UnityEngine.Random.InitState(6); // draws 86.1 of 100: a classic runner, the second of the three locked
        Host.Click("OpenBox");

        Assert.True(LibraryRunners.instance.GetRunner("Farmer").unlocked);
        Assert.Equal("Farmer", Host.Find("RewardPanel/Skin").GetComponent<SkeletonGraphic>().skeletonDataAsset.name);
        Assert.False(Host.Find("RewardPanel/Icon").GetComponent<Image>().enabled);
        Assert.Contains(Saved().runnerIds, r => r.nameId == "Farmer" && r.unlocked);
        Engine.Run(4.6f);
        Assert.False(Shown("RewardPanel"));
        Assert.InRange(Seconds(Text("DailyPrize/Timer")), 86390, 86400);
        AssertNoErrors();
    }

    /// <summary>
    /// A negative box timer lets the box open at once. The save gains exactly the drawn amount, the
    /// box is used up, and the Box button is hidden once the panel closes.
    /// </summary>
    [Theory]
    [InlineData(1, "Coin", "x50")]       // draws 24.9: 50 coins
    [InlineData(2, "Kulumutxu", "x1")]   // draws 77.1: 1 kulumutxu
    public void OpeningAHeldBoxAtZeroShowsAndAddsCoinsOrKulumutxuAndUsesTheBoxUp(int seed, string icon, string amount)
    {
        Save(d => { d.hasBox = true; d.timerBox = -1000; });
        StartTo("MainMenu");
        int coins = ResourcesManager.instance.Coins, kulumutxu = ResourcesManager.instance.Kulumutxu;
        Host.Click("Box");
        UnityEngine.Random.InitState(seed);
        Host.Click("OpenBox");

        Assert.Equal(icon, Host.Find("RewardPanel/Icon").GetComponent<Image>().sprite.name);
        Assert.Equal(amount, Text("RewardPanel/Amount/Quantity"));
        Assert.Equal(icon == "Coin" ? coins + 50 : coins, Saved().coins);
        Assert.Equal(icon == "Coin" ? kulumutxu : kulumutxu + 1, Saved().kulumutxu);
        Assert.False(Saved().hasBox);
        Engine.Run(4.6f);
        Assert.False(Shown("RewardPanel"));
        Assert.False(Shown("Menu/Box"));
        AssertNoErrors();
    }

    // 3. Cut a countdown
    [Theory]
    [InlineData("Box", "ReduceTimerBoxPanel", 15)]
    [InlineData("DailyPrize", "ReduceDailyBoxPanel", 3600)]
    public void ARewardedVideoFromTheReducePanelCutsTheCountdownAndSaves(string button, string panel, float cut)
    {
        Save(d => { d.hasBox = true; d.timerBox = 5000; d.timerDailyReward = 7200; });
        StartTo("MainMenu");
        Func<float> timer = () => button == "Box" ? GameLogic.instance.timerBox : GameLogic.instance.timerDailyReward;
        Host.Click(button);
        Assert.True(Shown(panel + "/WatchVideo"));
        Assert.False(Shown("RewardPanel"));

        WaitForVideo();
        // Time passing while the video plays also runs the timer down, so the expected value is
        // before - cut - elapsed, e.g. 5000 - 15 - 0.5 = 4984.5 for the box; the save is awaited
        // through the log count.
        float before = timer(), start = Time.time;
        int saves = Saves;
        Host.Click(panel + "/WatchVideo");
        RunUntil(() => Saves > saves, 30);

        Assert.Equal(before - cut - (Time.time - start), timer(), 1);
        // The saved timer matches the live one to one decimal place.
        Assert.Equal(timer(), button == "Box" ? Saved().timerBox : Saved().timerDailyReward, 1);
        Engine.Run(1);
        Assert.False(Shown(panel));
        AssertNoErrors();
    }

    // 4. Sound
    [Fact]
    public void MusicAndSfxButtonsMuteThroughTheMixerShowTheirCrossesAndAreKept()
    {
        // Music is clicked once and SFX twice, so music ends muted at -80 on the mixer and SFX
        // back at 0; only the muted button shows its cross. Starting again reloads both flags from
        // the save and redraws the crosses.
        StartTo("MainMenu");
        Host.Click("Menu/Settings");
        Host.Click("Music");
        Host.Click("SFX");
        Host.Click("SFX");

        GuiManager.instance.audioMixer.GetFloat("MusicVolume", out float music);
        GuiManager.instance.audioMixer.GetFloat("SFXVolume", out float sfx);
        Assert.Equal((-80f, 0f), (music, sfx));
        Assert.True(Host.Find("Music/Cross").GetComponent<Image>().enabled);
        Assert.False(Host.Find("SFX/Cross").GetComponent<Image>().enabled);

        StartTo("MainMenu");
        Assert.True(Saved().muteMusic);
        Assert.False(Saved().muteSFX);
        Host.Click("Menu/Settings");
        Assert.True(Host.Find("Music/Cross").GetComponent<Image>().enabled);
        Assert.False(Host.Find("SFX/Cross").GetComponent<Image>().enabled);
        AssertNoErrors();
    }

    // 5. Language
    [Fact]
    public void LanguageButtonsSetTheLanguageTurnGreenAndChangeTheTexts()
    {
        // English starts selected; the selected language button is green and the other white, and
        // plain and TextMeshPro labels switch language at once.
        StartTo("MainMenu");
        Host.Click("Menu/Settings");
        Assert.Equal(Color.green, Host.Find("EN").GetComponent<Image>().color);

        Host.Click("ES");
        Assert.Equal((Color.green, Color.white), (Host.Find("ES").GetComponent<Image>().color, Host.Find("EN").GetComponent<Image>().color));
        Assert.Equal("Jugar", Host.Find("Menu/Play/Label").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal(("Tienda", "Ajustes"), (Text("Menu/Shop/Label"), Host.Find("SettingsPanel/Title").GetComponent<TMPro.TextMeshProUGUI>().text));

        Host.Click("EN");
        Assert.Equal((Color.white, Color.green), (Host.Find("ES").GetComponent<Image>().color, Host.Find("EN").GetComponent<Image>().color));
        Assert.Equal("Shop", Text("Menu/Shop/Label"));
        AssertNoErrors();
    }

    // 6. Missions
    [Fact]
    public void MissionsPanelShowsTheThreeCurrentMissions()
    {
        // Progress over goal sets each bar: 250 of 1000 fills 0.25 and 50 of 100 fills 0.5.
        Save(d =>
        {
            d.currentMissionMeter = new PlayerDataLogic.MissionId("Meters", 250, 1000);
            d.currentMissionResource = new PlayerDataLogic.MissionId("PickCoins", 50, 100);
            d.currentMissionAction = new PlayerDataLogic.MissionId("JumpBoxes", 0, 10);
        });
        StartTo("MainMenu");
        Host.Click("Menu/Missions");

        Assert.Equal(("Distance", "Run 1000 meters in total", "250", "1000"),
            (Text("MeterMission/Title"), Text("MeterMission/Description"), Text("MeterMission/Progress"), Text("MeterMission/Goal")));
        Assert.Equal(0.25f, Host.Find("MeterMission/Bar").GetComponent<Image>().fillAmount);
        Assert.Equal(("Coin collector", "Pick 100 coins in total", "50"), (Text("ResourceMission/Title"), Text("ResourceMission/Description"), Text("ResourceMission/Progress")));
        Assert.Equal(0.5f, Host.Find("ResourceMission/Bar").GetComponent<Image>().fillAmount);
        Assert.Equal(("Jumper", "10"), (Text("ActionMission/Title"), Text("ActionMission/Goal")));
        AssertNoErrors();
    }

    // 7. Gallery
    [Fact]
    public void GalleryShowsEveryRunnerSelectsUnlockedOnesSavesOnCloseAndTheRaceUsesTheSkin()
    {
        // Portraits follow the runner list, the first three unlocked and the first selected.
        // Portrait(Clone)#n counts from 1, so #2 is portraits[1]; the locked #4 changes nothing,
        // and #2 selects Shepherd, moving the Selected flag and the skin frame. Back saves the
        // choice, and the race spawns that runner's skin under Player.
        StartTo("MainMenu");
        Host.Click("Menu/Gallery");
        var portraits = Host.Find("GalleryPanel/Content").GetComponentsInChildren<CharacterPortrait>(false);
        Assert.Equal(LibraryRunners.instance.runnerList.Count, portraits.Length);
        Assert.Equal(("Tourist", "Classic"), (portraits[3].imagePortrait.sprite.name, portraits[3].categoryText.text));
        Assert.Equal("Superhero", portraits[6].categoryText.text);
        Assert.True(portraits[2].lockAnimator.GetBool("Unlocked"));
        Assert.False(portraits[3].lockAnimator.GetBool("Unlocked"));
        Assert.True(portraits[0].portraitAnimator.GetBool("Selected"));

        Host.Click("Portrait(Clone)#4"); // locked: nothing changes
        Assert.Equal("Runner", LibraryRunners.instance.GetSelectedRunner().nameId);
        Host.Click("Portrait(Clone)#2");
        Assert.Equal("Shepherd", LibraryRunners.instance.GetSelectedRunner().nameId);
        Assert.Equal((false, true), (portraits[0].portraitAnimator.GetBool("Selected"), portraits[1].portraitAnimator.GetBool("Selected")));
        Assert.Equal("Shepherd", Host.Find("GalleryPanel/SkinFrame/Skin").GetComponent<SkeletonGraphic>().skeletonDataAsset.name);

        Host.Click("GalleryPanel/Back");
        Assert.Contains(Saved().runnerIds, r => r.nameId == "Shepherd" && r.selected);
        Engine.Run(1);
        Host.Click("Menu/Play");
        RunUntil(() => Shown("Player/Shepherd(Clone)"), 5);
        AssertNoErrors();
    }

    // 8. Shop
    [Fact]
    public void ShopSectionsDescriptionsAndCoinPurchases()
    {
        // The guest starts with 100 coins and 10 kulumutxu. KuluPack1 costs 250, so the first buy
        // does nothing; CoinsPack1 adds 500 to make 600, after which the same buy leaves 350 coins
        // and 11 kulumutxu in the save.
        StartTo("MainMenu");
        Host.Click("Menu/Shop");
        Assert.True(Shown("CoinsContent") && !Shown("KuluContent"));

        Host.Click("KuluTab");
        Assert.True(Shown("KuluContent/KuluPack1") && !Shown("CoinsContent"));
        Assert.True(Host.Find("KuluTab").GetComponent<Animator>().GetBool("Selected"));
        Engine.Frame();
        Assert.Equal(4, Host.Find("ShopPanel/Points").transform.childCount);
        Host.Click("KuluPack2");
        Assert.Equal(("Use it to keep running after a fall.", "Kulumutxu"), (Text("Description/Text"), Host.Find("Description/Icon").GetComponent<Image>().sprite.name));
        Assert.True(Host.Find("KuluPack2").GetComponent<Animator>().GetBool("Selected"));

        Host.Click("KuluPack1/Buy"); // 250 coins: only 100 held
        Assert.Equal((100, 10), (ResourcesManager.instance.Coins, ResourcesManager.instance.Kulumutxu));
        Host.Click("CoinsTab");
        Host.Click("CoinsPack1/Buy");
        Assert.Equal("600", Text("ShopPanel/Gold"));
        Host.Click("KuluTab");
        Host.Click("KuluPack1/Buy");
        Assert.Equal((350, 11), (Saved().coins, Saved().kulumutxu));
        Assert.Equal("350", Text("ShopPanel/Gold"));
        AssertNoErrors();
    }

    [Fact]
    public void ShopBoxPackOpensTheRewardPanelForEachBoxUnlockingItsCategoryAndHidesPacksTooBig()
    {
        // SuperheroBoxPack2 saves three superhero boxes, and the reward panel opens once per box,
        // each unlocking one more superhero and showing its skin with no amount or icon.
        StartTo("MainMenu");
        Host.Click("Menu/Shop");
        Host.Click("BoxesTab");
        Assert.True(Shown("SuperheroBoxPack3") && Shown("CelebrityBoxPack3"));
        Host.Click("SuperheroBoxPack2");
        Assert.Equal(("A box with a superhero runner.", "SuperheroBox"), (Text("Description/Text"), Host.Find("Description/Icon").GetComponent<Image>().sprite.name));
        Host.Click("CelebrityBoxPack2");
        Assert.Equal(("A box with a celebrity runner.", "CelebrityBox"), (Text("Description/Text"), Host.Find("Description/Icon").GetComponent<Image>().sprite.name));

        Host.Click("SuperheroBoxPack2/Buy");
        Assert.Equal(3, Saved().superheroBoxes);
        for (int i = 1; i <= 3; i++)
        {
            Assert.True(Shown("RewardPanel/OpenBox"));
            Host.Click("OpenBox");
            var unlocked = LibraryRunners.instance.runnerList.Where(r => r.category == Category.superhero && r.unlocked).ToList();
            Assert.Equal(i, unlocked.Count);
            // The skin of the runner just unlocked, and no amount.
            Assert.Contains(unlocked, r => r.nameId == Host.Find("RewardPanel/Skin").GetComponent<SkeletonGraphic>().skeletonDataAsset.name);
            Assert.False(Shown("RewardPanel/Amount") || Host.Find("RewardPanel/Icon").GetComponent<Image>().enabled);
            Engine.Run(4.6f);
        }
        // The box's reward list is untouched: the daily prize still pays its 50 coins.
        GameLogic.instance.timerDailyReward = 0;
        Host.Click("DailyPrize");
        UnityEngine.Random.InitState(1);
        Host.Click("OpenBox");
        Assert.Equal(("Coin", "x50"), (Host.Find("RewardPanel/Icon").GetComponent<Image>().sprite.name, Text("RewardPanel/Amount/Quantity")));
        Engine.Run(4.6f);
        Assert.False(Shown("RewardPanel"));
        Assert.Equal(3, LibraryRunners.instance.runnerList.Count(r => r.unlocked && r.category != Category.superhero));
        // With 2 of 5 superheroes still locked, pack 2's three boxes exceed the runners left, so
        // only pack 1 is offered; celebrity pack 3 stays while all 5 celebrities are locked.
        Assert.True(Shown("SuperheroBoxPack1") && !Shown("SuperheroBoxPack2") && !Shown("SuperheroBoxPack3"));
        Assert.True(Shown("CelebrityBoxPack3"));
        AssertNoErrors();
    }

    [Theory]
    [InlineData("CoinsTab", "CoinsPackVideo", 200, 10)]
    [InlineData("KuluTab", "KuluPackVideo", 100, 11)]
    public void ShopVideoGivesCoinsOrKulumutxu(string tab, string pack, int coins, int kulumutxu)
    {
        // Coins and kulumutxu start at 100 and 10, summing to 110, so the sum passing 110 marks
        // the video's reward: 100 more coins or one more kulumutxu.
        StartTo("MainMenu");
        Host.Click("Menu/Shop");
        Host.Click(tab);
        WaitForVideo();
        Host.Click(pack + "/Buy");
        RunUntil(() => ResourcesManager.instance.Coins + ResourcesManager.instance.Kulumutxu > 110, 30);
        Assert.Equal((coins, kulumutxu), (Saved().coins, Saved().kulumutxu));
        AssertNoErrors();
    }

    // 9. Rate me
    [Fact]
    public void RateMeFillsStarsToTheClickedOneAndRatingFiveOpensTheStoreAndCloses()
    {
        // A record and seed 3 make the panel appear at start. Rate stays disabled until a star is
        // picked, and stars fill up to the clicked one. Five stars set RATE_ME to 1, open the
        // store page for the app's bundle id and close the panel.
        Save(d => d.recordPlayer = 500);
        UnityEngine.Random.InitState(RateMeShownSeed);
        StartTo("MainMenu");
        Assert.True(Shown("RateMePanel"));
        Assert.False(Host.Find("RateMePanel/Rate").GetComponent<Button>().interactable);

        Host.Click("Star3");
        Engine.Run(1);
        Assert.Equal("StarFull StarFull StarFull StarEmpty StarEmpty", string.Join(" ", Enumerable.Range(1, 5).Select(i => Host.Find("Star" + i).GetComponent<Image>().sprite.name)));
        Host.Click("Star5");
        Engine.Run(1);
        Assert.Equal("StarFull", Host.Find("Star5").GetComponent<Image>().sprite.name);
        Host.Click("RateMePanel/Rate");

        Assert.Equal(1, PlayerPrefs.GetInt("RATE_ME"));
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.runnergame", log);
        Engine.Run(1);
        Assert.False(Shown("RateMePanel"));
        AssertNoErrors();
    }

    /// <summary>
    /// Seed whose draw at start is above 75, which the theory below shows the panel needs.
    /// </summary>
    const int RateMeShownSeed = 3;

    /// <summary>
    /// The panel needs a record above zero, RATE_ME still 0 and a draw above 75; each case after
    /// the first breaks one of these.
    /// </summary>
    [Theory]
    [InlineData(500, RateMeShownSeed, 0, true)]
    [InlineData(0, RateMeShownSeed, 0, false)]   // no record yet
    [InlineData(500, RateMeShownSeed, 1, false)] // already rated
    [InlineData(500, 4, 0, false)]               // the draw is 75 or less
    public void RateMeShowsAtRandomOnlyWithARecordAndBeforeRating(int record, int seed, int rated, bool shown)
    {
        Save(d => d.recordPlayer = record);
        PlayerPrefs.SetInt("RATE_ME", rated);
        UnityEngine.Random.InitState(seed);
        StartTo("MainMenu");
        Assert.Equal(shown, Shown("RateMePanel"));
    }

    [Fact]
    public void RatingBelowFiveStarsOpensNoStorePage()
    {
        // Four stars still mark the game as rated but open no URL.
        Save(d => d.recordPlayer = 500);
        UnityEngine.Random.InitState(RateMeShownSeed);
        StartTo("MainMenu");
        Host.Click("Star4");
        Host.Click("RateMePanel/Rate");
        Assert.Equal(1, PlayerPrefs.GetInt("RATE_ME"));
        Assert.DoesNotContain(log, l => l.StartsWith("OpenURL"));
    }

    // 10. Record and links
    [Fact]
    public void RecordTextAndPartnerLinks()
    {
        // The partner links open in click order, and no other URL is opened.
        Save(d => d.recordPlayer = 1234);
        StartTo("MainMenu");
        Assert.Equal("Record: 1234mts.", Text("Menu/Record"));

        Host.Click("PartnerShop");
        Host.Click("PartnerWebsite");
        Assert.Equal(new[] { "OpenURL: http://www.partner-shop.example", "OpenURL: https://www.example.com/partner" }, log.Where(l => l.StartsWith("OpenURL")));
        AssertNoErrors();
    }

    // 11. Cheats
    [Fact]
    public void CheatsShowAndHideObtainABoxAddCoinsAndUnlockARunner()
    {
        // The cheat panel starts hidden and no box is held. The guest starts with 100 coins and
        // three unlocked runners, so Add100Coins saves 200 and UnlockRandomRunner makes four;
        // hiding again leaves only the toggle.
        StartTo("MainMenu");
        Assert.False(Shown("Cheats/ObtainBox") || Shown("Menu/Box"));
        Host.Click("Cheats/ShowHide");
        Assert.True(Shown("Cheats/ObtainBox") && Shown("Cheats/ResetData"));

        Host.Click("Cheats/ObtainBox");
        Assert.True(Shown("Menu/Box"));
        Host.Click("Cheats/Add100Coins");
        Assert.Equal(200, Saved().coins);
        Host.Click("Cheats/UnlockRandomRunner");
        Assert.Equal(4, LibraryRunners.instance.runnerList.Count(r => r.unlocked));

        Host.Click("Cheats/ShowHide");
        Assert.False(Shown("Cheats/ObtainBox"));
        Assert.True(Shown("Cheats/ShowHide"));
        AssertNoErrors();
    }

    // 12. Shop and Character scenes
    [Fact]
    public void ShopAndCharacterScenesFromGuiManagerLoadScreen()
    {
        // LoadScreen switches to the separate Shop and Character scenes; both coin texts follow
        // the saved coins, 100 then 200 after AddCoins, and the third portrait selects Grandma.
        StartTo("MainMenu");
        GuiManager.instance.LoadScreen(Screens.Shop);
        Engine.Run(0.5f);
        Assert.Equal("100", Text("Canvas/Gold"));
        Host.Click("AddCoins");
        Assert.Equal(("200", 200), (Text("Canvas/Gold"), Saved().coins));

        GuiManager.instance.LoadScreen(Screens.Character);
        Engine.Run(0.5f);
        Assert.Equal("200", Text("GalleryPanel/Gold"));
        Host.Click("Portrait(Clone)#3");
        Assert.Equal("Grandma", LibraryRunners.instance.GetSelectedRunner().nameId);
        AssertNoErrors();
    }

    // Rules: the countdown text
    [Theory]
    [InlineData(3725.5f, "01:02:05", false)]
    [InlineData(90000.5f, "25:00:00", false)]
    [InlineData(0f, "Claim", true)]
    [InlineData(-5f, "Claim", true)]
    public void CountdownsReadHoursMinutesSecondsUnwrappedAndReclaimWithTheFlashAtZero(float seconds, string text, bool flash)
    {
        // Timers read hours, minutes and seconds with the fraction dropped: 3725.5 is 01:02:05,
        // and 90000.5 is 25:00:00 because hours go past 24. Zero or below reads Claim with the
        // flash. A box is obtained first so its timer is on screen beside the daily prize's.
        StartTo("MainMenu");
        ObtainBoxByCheat();
        GameLogic.instance.timerBox = GameLogic.instance.timerDailyReward = seconds;
        Engine.Frame();
        Assert.Equal((text, text), (Text("Box/Timer"), Text("DailyPrize/Timer")));
        Assert.Equal((flash, flash), (Shown("Box/Flash"), Shown("DailyPrize/Flash")));
    }

    // Rules: BoxRewardLogic's draw
    [Theory]
    [InlineData(1, RewardType.coins, 50)]       // 24.9 of 100
    [InlineData(11, RewardType.coins, 100)]     // 47.3
    [InlineData(2, RewardType.kulumutxu, 1)]    // 77.1
    [InlineData(6, RewardType.classic, 1)]      // 86.1
    public void TheBoxRewardIsDrawnByItsProbabilities(int seed, RewardType type, int quantity)
    {
        StartTo("MainMenu");
        // PickReward draws once from the seeded generator, so the seed alone decides type and
        // quantity, with the draw noted per case.
        UnityEngine.Random.InitState(seed);
        var reward = BoxRewardLogic.instance.PickReward();
        Assert.Equal((type, quantity), (reward.rewardType, reward.quantity));
    }

    [Fact]
    public void TheDrawLeavesClassicRunnersOutOnceAllAreUnlocked()
    {
        StartTo("MainMenu");
        foreach (var r in LibraryRunners.instance.runnerList.Where(r => r.category == Category.classic)) r.unlocked = true;
        UnityEngine.Random.InitState(6); // 86.1 of 100 was a classic runner; of the 85 left it is kulumutxu
        Assert.Equal(RewardType.kulumutxu, BoxRewardLogic.instance.PickReward().rewardType);
        // Two hundred more draws give the removed category many chances to come back and check
        // that a draw never returns null.
        Assert.DoesNotContain(Enumerable.Range(0, 200).Select(i => BoxRewardLogic.instance.PickReward()), r => r == null || r.rewardType == RewardType.classic);
    }

    // Rules: LibraryRunners' unlocks by category
    [Theory]
    [InlineData(Category.classic, 3)]
    [InlineData(Category.superhero, 5)]
    [InlineData(Category.celebrities, 5)]
    public void UnlockingByCategoryTakesOnlyLockedRunnersOfThatCategoryUntilNoneIsLeft(Category category, int locked)
    {
        // CheckIfThereAreLockedCharacters is true for the number still locked and false for one
        // more, which pins the exact count: 3 classic, 5 superhero and 5 celebrity runners start
        // locked. Each unlock takes one runner of that category, and runners of other categories
        // keep their state.
        StartTo("MainMenu");
        var library = LibraryRunners.instance;
        int others = library.runnerList.Count(r => r.category != category && r.unlocked);
        for (int left = locked; left > 0; left--)
        {
            Assert.True(library.CheckIfThereAreLockedCharacters(category, left));
            Assert.False(library.CheckIfThereAreLockedCharacters(category, left + 1));
            Assert.Equal(category, library.UnlockRandomRunner(category).category);
        }
        Assert.True(library.runnerList.Where(r => r.category == category).All(r => r.unlocked));
        Assert.Equal(others, library.runnerList.Count(r => r.category != category && r.unlocked));
        Assert.False(library.CheckIfThereAreLockedCharacters(category, 1));
    }

    [Fact]
    public void UnlockingARandomRunnerWithNoneLockedUnlocksNothing()
    {
        StartTo("MainMenu");
        // With every runner unlocked the cheat only logs that none is left, and no error is
        // logged.
        foreach (var r in LibraryRunners.instance.runnerList) r.unlocked = true;
        Host.Click("Cheats/ShowHide");
        Host.Click("Cheats/UnlockRandomRunner");
        Assert.Contains("No more characters to unlock", log);
        AssertNoErrors();
    }

    // Rules: ResourcesManager's events
    [Theory]
    [InlineData("Coins", "OnCoinsChange")]
    [InlineData("Kulumutxu", "OnKulumutxuChange")]
    [InlineData("Magnet", "OnMagnetChange")]
    [InlineData("Shield", "OnShieldChange")]
    [InlineData("Sprint", "OnSprintChange")]
    [InlineData("Whistle", "OnWhistleChange")]
    [InlineData("SuperheroBoxes", "OnSuperheroBoxesChange", "OnShopBoxesChange")]
    [InlineData("CelebrityBoxes", "OnCelebritiesBoxesChange", "OnShopBoxesChange")]
    public void EachResourceSetterRaisesItsOwnEvents(string property, params string[] events)
    {
        var resources = new GameObject("Resources").AddComponent<ResourcesManager>();
        var raised = new System.Collections.Generic.List<string>();
        // AddEventHandler with a null target means the events are static, so the finally removes
        // the handlers or they would outlive the test. Each handler records its event's name, so
        // raised lists the events fired in order: a box setter raises its own event, then
        // OnShopBoxesChange.
        var handlers = typeof(ResourcesManager).GetEvents().Select(e => (e, (Delegate)(ResourcesManager.ResourceAction)(() => raised.Add(e.Name)))).ToList();
        handlers.ForEach(h => h.e.AddEventHandler(null, h.Item2));
        try
        {
            typeof(ResourcesManager).GetProperty(property).SetValue(resources, 3);
        }
        finally
        {
            handlers.ForEach(h => h.e.RemoveEventHandler(null, h.Item2));
        }
        Assert.Equal(events, raised);
        Assert.Equal(3, typeof(ResourcesManager).GetProperty(property).GetValue(resources));
    }

    [Fact]
    public void OnlyCoinsGoThroughTheResourceLookupAndShopBoxesAddBothKinds()
    {
        var resources = new GameObject("Resources").AddComponent<ResourcesManager>();
        // The lookup handles Coins but not Kulu: setting Kulu leaves Kulumutxu at 0, getting it
        // returns 0, and each of the two calls logs the not-found warning. ShopBoxes is the sum of
        // both box counts, 2 + 3 = 5.
        resources.SetResourceValue(ResourcesType.Coins, 7);
        resources.SetResourceValue(ResourcesType.Kulu, 9);
        Assert.Equal((7, 0, 0), (resources.GetResourceValue(ResourcesType.Coins), resources.GetResourceValue(ResourcesType.Kulu), resources.Kulumutxu));
        Assert.Equal(2, log.Count(l => l == "Warning: Resource not found :Kulu"));
        resources.SuperheroBoxes = 2;
        resources.CelebrityBoxes = 3;
        Assert.Equal(5, resources.ShopBoxes);
    }

    // Rules: VirtualPurchase's price check
    [Theory]
    [InlineData("BoosterTab", "MagnetPack1", "Magnet", 100, 1)]
    [InlineData("BoosterTab", "ShieldPack2", "Shield", 199, 0)]   // costs 200
    [InlineData("BoosterTab", "SprintPack3", "Sprint", 800, 10)]
    [InlineData("BoosterTab", "WhistlePack1", "Whistle", 124, 0)] // costs 125
    [InlineData("KuluTab", "KuluPack3", "Kulumutxu", 2000, 10)]
    public void CoinPurchasesTakeThePriceAndAddTheAmountOnlyWhenTheCoinsSuffice(string tab, string pack, string resource, int coins, int added)
    {
        StartTo("MainMenu");
        var property = typeof(ResourcesManager).GetProperty(resource);
        // Each balance either equals the price or sits one below it: 100 coins against a price of
        // 100 buy 1 magnet and leave 0, while 199 against 200 buy nothing and keep the coins, so a
        // purchase needs at least the price.
        ResourcesManager.instance.Coins = coins;
        int before = (int)property.GetValue(ResourcesManager.instance);
        Host.Click("Menu/Shop");
        Host.Click(tab);
        Host.Click(pack + "/Buy");
        Assert.Equal((added > 0 ? 0 : coins, before + added), (ResourcesManager.instance.Coins, (int)property.GetValue(ResourcesManager.instance)));
        AssertNoErrors();
    }
}
