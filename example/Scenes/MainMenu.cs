// The main menu (its kept managers, ads, purchaser, panels and buttons), the Shop and the Character scenes.
using System;
using System.Collections.Generic;
using FenbeTec;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    static void MainMenu()
    {
        Menu.MainCamera();

        // Kept across scenes (each script calls DontDestroyOnLoad): audio, resources, runners, missions, rewards, ads.
        var managers = Build.Obj("Managers");
        var sfxGroup = new AudioMixerGroup { name = "SFX" };
        var music = managers.AddComponent<AudioSource>();
        music.clip = new AudioClip { name = "MenuMusic", length = 120f };
        var sfx = new List<AudioSource>();
        for (int i = 0; i < 3; i++)
        {
            sfx.Add(managers.AddComponent<AudioSource>());
            sfx[i].outputAudioMixerGroup = sfxGroup;
        }
        var portrait = Menu.PortraitPrefab();
        Build.Add<GuiManager>(managers, new
        {
            speedFlashRotate = 2, audioMixer = new AudioMixer { name = "Mixer" }, sfxGroup, musicAudioSource = music, sfxAudioSource = sfx,
            coinImage = Build.Blank("Coin"), kulumutxuImage = Build.Blank("Kulumutxu"), portraitPrefab = portrait,
            lockedBox = Build.Blank("LockedBox"), unlockedBox = Build.Blank("UnlockedBox")
        });
        Build.Add<ResourcesManager>(managers);
        var runners = new List<LibraryRunners.Runner>();
        foreach (var (category, ids) in new[] { (Category.classic, "Runner Shepherd Grandma Tourist Farmer Baker"),
            (Category.superhero, "Caped Masked Speedster Giant Archer"), (Category.celebrities, "Singer Footballer Actress Chef Dancer") })
            foreach (var id in ids.Split(' '))
                runners.Add(new LibraryRunners.Runner { nameId = id, category = category, selected = id == "Runner", unlocked = runners.Count < 3, portrait = Build.Blank(id), skin = Menu.Skin(id) });
        Build.Add<LibraryRunners>(managers, new { runnerList = runners });
        Build.Add<LibraryMissions>(managers, new
        {
            meterMissionList = Menu.Missions((MissionType.Meters, 200, new[] { 1000, 5000, 10000 }), (MissionType.MetersOneRace, 100, new[] { 250, 500, 1000 }),
                (MissionType.MetersWithoutJumpOneRace, 100, new[] { 100, 200, 400 }), (MissionType.MetersWithoutChangingRailOneRace, 100, new[] { 100, 200, 300 }),
                (MissionType.MetersWithoutPickCoins, 100, new[] { 100, 250, 500 })),
            resourceMissionList = Menu.Missions((MissionType.PickCoins, 150, new[] { 100, 500, 1000 }), (MissionType.PickCoinsOneRace, 100, new[] { 20, 50, 100 }),
                (MissionType.PickRunners, 150, new[] { 20, 50, 100 }), (MissionType.PickRunnersOneRace, 100, new[] { 5, 10, 20 })),
            actionMissionList = Menu.Missions((MissionType.JumpBoxes, 150, new[] { 10, 25, 50 }), (MissionType.JumpBoxesOneRace, 100, new[] { 3, 5, 10 }),
                (MissionType.AvoidBoxes, 150, new[] { 10, 25, 50 }), (MissionType.AvoidBoxesOneRace, 100, new[] { 3, 5, 10 }), (MissionType.UsePowerUp, 100, new[] { 1, 3, 5 })),
            currentMeterMission = new LibraryMissions.Mission(), currentResourceMission = new LibraryMissions.Mission(), currentActionMission = new LibraryMissions.Mission()
        });
        Build.Add<BoxRewardLogic>(managers, new
        {
            rewards = new List<Reward>
            {
                new Reward { rewardType = RewardType.coins, quantity = 50, probability = 45 }, new Reward { rewardType = RewardType.coins, quantity = 100, probability = 20 },
                new Reward { rewardType = RewardType.kulumutxu, quantity = 1, probability = 20 }, new Reward { rewardType = RewardType.classic, quantity = 1, probability = 15 }
            }
        });
        Build.Add<GameLogic>(managers, new { timeToUnlockBox = 30f, timeToUnlockDailyReward = 24f, timeToReduceUnlockDailyReward = 3600f, timeToReduceUnlockTimeBox = 15f });
        AdsManagerObject().transform.SetParent(managers.transform, false);
        var purchaser = Build.Add<CompleteProject.Purchaser>(Build.Obj("Purchaser"));

        var canvas = Build.Obj("Canvas");
        var screen = Build.Add<MainMenuScreen>(canvas);
        var texts = Build.Add<LocalizationUpdateMainMenuText>(canvas);

        var settings = Build.Panel("SettingsPanel", canvas);
        var es = Build.Btn("ES", settings);
        var en = Build.Btn("EN", settings);
        es.onClick.AddListener(() => GuiManager.instance.SwitchLanguage(es, en, true));
        en.onClick.AddListener(() => GuiManager.instance.SwitchLanguage(es, en, false));
        var musicCross = Build.Img("Cross", Build.Btn("Music", settings, screen.OnClickMusic).gameObject);
        var sfxCross = Build.Img("Cross", Build.Btn("SFX", settings, screen.OnClickSFX).gameObject);
        Build.Btn("Close", settings, screen.HideSettingsPanel);

        var menu = Build.Obj("Menu", canvas);
        var play = Build.Btn("Play", menu, screen.InitGame);
        Build.Btn("Settings", menu, () => { screen.ShowSettingsPanel(); GuiManager.instance.SetLanguageButtons(es, en); });
        var box = Build.Btn("Box", menu, screen.OnClickBox);
        var daily = Build.Btn("DailyPrize", menu, screen.OnClickDailyPrize);
        var login = Build.Btn("Login", menu, screen.SwitchToAuth);
        Build.Btn("PartnerShop", menu, screen.GoToMelvinexShop);
        Build.Btn("PartnerWebsite", menu, screen.GoToMitatoWebsite);

        var cheats = Build.Add<Cheats>(Build.Obj("Cheats", menu));
        cheats.showHideButton = Build.Btn("ShowHide", cheats.gameObject, cheats.ShowOrHide).transform;
        foreach (var b in new[] { Build.Btn("ObtainBox", cheats.gameObject, cheats.ObtainBoxCheat), Build.Btn("Add100Coins", cheats.gameObject, cheats.Obtain100Coins),
            Build.Btn("UnlockRandomRunner", cheats.gameObject, screen.UnlockRandomCharacterCheat), Build.Btn("ResetData", cheats.gameObject, cheats.ResetData) })
            b.gameObject.SetActive(false);
        var scenes = Build.Add<ScenePanel>(Build.Obj("ScenePanel", menu));
        Build.Btn("AdsTest", scenes.gameObject, scenes.LoadAdsManagerTest);
        Build.Btn("IdentityTest", scenes.gameObject, scenes.LoadPriledexIdentityTest);
        Build.Btn("FyberTest", scenes.gameObject, scenes.ShowFyberTest);
        var purchases = Build.Obj("Purchases", menu);
        Build.Btn("BuyConsumable", purchases, purchaser.BuyConsumable);
        Build.Btn("BuyNonConsumable", purchases, purchaser.BuyNonConsumable);
        Build.Btn("BuySubscription", purchases, purchaser.BuySubscription);
        Build.Btn("RestorePurchases", purchases, purchaser.RestorePurchases);
        var achievements = Build.Add<NativeGameCenterAchievements>(Build.Obj("Achievements", menu));
        Build.Btn("Show", achievements.gameObject, achievements.ShowAchievements);
        Build.Btn("Unlock", achievements.gameObject, () => achievements.UnlockAchievement("first_race"));

        var startUnlock = Build.Panel("StartUnlockBoxPanel", canvas);
        Build.Btn("StartUnlock", startUnlock, screen.StartUnlockBox);
        Build.Btn("Close", startUnlock, screen.HideStartUnlockPanel);
        var unlockBox = Build.Panel("UnlockBoxPanel", canvas);
        Build.Btn("Close", unlockBox, screen.HideUnlockBoxPanel);
        var reduceBox = Build.Panel("ReduceTimerBoxPanel", canvas);
        var reduceDaily = Build.Panel("ReduceDailyBoxPanel", canvas);
        foreach (var (panel, watch, back) in new[] { (reduceBox, (UnityAction)screen.ReduceUnlockTimeBox, (UnityAction)screen.HideReduceTimerBoxPanel),
            (reduceDaily, (UnityAction)screen.ReduceUnlockDailyBox, (UnityAction)screen.HideReduceDailyBoxPanel) })
            Build.Add<LocalizationUpdateMainMenuText>(panel, new
            {
                reduceTimeBoxPoPupText = Build.Label("Text", panel), watchVideo = Menu.Label(Build.Btn("WatchVideo", panel, watch)), backWatchVideoPopUp = Menu.Label(Build.Btn("Back", panel, back))
            });

        var reward = Build.Obj("RewardPanel", canvas);
        reward.SetActive(false);
        var rewardBox = Build.Add<Animator>(Build.Img("RewardBox", reward).gameObject, new { stateLengths = new Dictionary<string, float> { ["Open"] = 1.5f, ["Reset"] = 0.5f } });
        var rewardSkin = Build.Obj("Skin", reward, typeof(SkeletonGraphic));
        rewardSkin.SetActive(false);
        var openBox = Build.Btn("OpenBox", reward, screen.OpenBox);

        var missions = Build.Panel("MissionsPanel", canvas);
        var missionTitle = Menu.TmpLabel(missions, "Title");
        var (mt, md, mp, mg, mb) = Menu.MissionRow(missions, "MeterMission");
        var (rt, rd, rp, rg, rb) = Menu.MissionRow(missions, "ResourceMission");
        var (at, ad, ap, ag, ab) = Menu.MissionRow(missions, "ActionMission");
        Build.Add<MissionsPanel>(missions, new
        {
            meterMissionTitle = mt, meterMissionDescription = md, progressIntegerMeter = mp, goalIntegerMeter = mg, barMeter = mb,
            resourceMissionTitle = rt, resourceMissionDescription = rd, progressIntegerResource = rp, goalIntegerResource = rg, barResource = rb,
            actionMissionTitle = at, actionMissionDescription = ad, progressIntegerAction = ap, goalIntegerAction = ag, barAction = ab
        });
        Build.Btn("Back", missions, screen.HideMissionsPanel);

        var gallery = Build.Panel("GalleryPanel", canvas);
        Menu.Gallery(gallery, portrait);
        var playGallery = Menu.Label(Build.Btn("Play", gallery, screen.InitGame));
        Build.Btn("Shop", gallery, screen.HideGalleryAndShowShopPanel);
        Build.Btn("Back", gallery, screen.HideGalleryPanel);

        var shop = Build.Panel("ShopPanel", canvas);
        var shopPanel = Build.Add<ShopPanel>(shop);
        var tabs = Build.Obj("Sections", shop);
        var icons = new List<Animator>();
        var sections = new[] { "Coins", "Kulu", "Booster", "Boxes", "Shirts" };
        for (int i = 0; i < sections.Length; i++)
        {
            int section = i;
            icons.Add(Build.Btn(sections[i] + "Tab", tabs, () => shopPanel.SelectSection(section)).gameObject.AddComponent<Animator>());
        }
        var leave = Build.Panel("LeaveGamePanel", shop);
        icons[4].GetComponent<Button>().onClick.AddListener(shopPanel.ShowLeaveGamePanel);
        var scroll = Build.Add<ScrollRect>(Build.Obj("ScrollView", shop));
        var contents = new List<GameObject>();
        for (int i = 0; i < 4; i++) contents.Add(Build.Obj(sections[i] + "Content", scroll.gameObject));
        foreach (var (section, kind, packs) in new[] { (0, "Coin", "CoinsPackVideo CoinsPack1 CoinsPack2 CoinsPack3"), (1, "Kulu", "KuluPackVideo KuluPack1 KuluPack2 KuluPack3"),
            (2, "Magnet", "MagnetPack1 MagnetPack2 MagnetPack3"), (2, "Shield", "ShieldPack1 ShieldPack2 ShieldPack3"), (2, "Sprint", "SprintPack1 SprintPack2 SprintPack3"),
            (2, "Whistle", "WhistlePack1 WhistlePack2 WhistlePack3"), (3, "SuperheroBox", "SuperheroBoxPack1 SuperheroBoxPack2 SuperheroBoxPack3"),
            (3, "CelebrityBox", "CelebrityBoxPack1 CelebrityBoxPack2 CelebrityBoxPack3") })
            foreach (var pack in packs.Split(' '))
            {
                var item = Build.Btn(pack, contents[section]).gameObject;
                item.AddComponent<Animator>();
                var describe = (Action<GameObject>)Delegate.CreateDelegate(typeof(Action<GameObject>), shopPanel, "ShowDescription" + kind);
                item.GetComponent<Button>().onClick.AddListener(() => describe(item));
                Build.Btn("Buy", item, (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), shopPanel, "Purchase" + pack));
                if (section == 3)
                    Build.Add<CheckBoxShopButtonAvaliable>(item, new { category = kind == "SuperheroBox" ? Category.superhero : Category.celebrities, charactersLockedToBeEnabled = new[] { 1, 3, 5 }[pack[pack.Length - 1] - '1'] });
            }
        var point = Build.Prefab("Point", go => go.AddComponent<Image>());
        var description = Build.Obj("Description", shop);
        var skinFrame = Build.Obj("SkinFrame", shop);
        Build.Set(shopPanel, new
        {
            goldCurrentShop = Build.Label("Gold", shop), contents, pointsPrefabList = new List<GameObject> { point, point, point, point }, positionPointsList = new List<GameObject>(),
            imageIcons = new List<Sprite> { Build.Blank("Coin"), Build.Blank("Kulumutxu"), Build.Blank("Magnet"), Build.Blank("Shield"), Build.Blank("Sprint"), Build.Blank("CelebrityBox"), Build.Blank("SuperheroBox"), Build.Blank("Whistle") },
            selectedSkin = Build.Add<SkeletonGraphic>(Build.Obj("Skin", skinFrame)), scrollView = scroll, leaveGamePanel = leave, descriptionPanel = description,
            positionPanel = Build.Obj("Points", shop), descriptionImage = Build.Img("Icon", description), descriptionText = Build.Label("Text", description),
            rewardPanel = reward, rewardAnimator = rewardBox, rewardButton = openBox, iconsShop = icons
        });
        var playShop = Menu.Label(Build.Btn("Play", shop, screen.InitGame));
        Build.Btn("Back", shop, screen.HideShopPanel);

        var rate = Build.Panel("RateMePanel", canvas);
        var rateMe = Build.Add<RateMe>(rate);
        var stars = new List<Image>();
        var empty = Build.Blank("StarEmpty");
        for (int i = 1; i <= 5; i++)
        {
            int n = i;
            var star = Build.Btn("Star" + i, rate, () => rateMe.star_clicked(n));
            star.gameObject.AddComponent<Animator>();
            star.image.sprite = empty;
            stars.Add(star.image);
        }
        Build.Set(rateMe, new { Stars = stars, Empty = empty, Full = Build.Blank("StarFull"), rateButton = Build.Btn("Rate", rate, rateMe.Rate) });
        Build.Btn("Later", rate, screen.HideRateMe);

        var loading = Build.Obj("LoadingPanel", canvas);
        Build.Label("Text", loading, "...");
        loading.SetActive(false);

        Build.Set(screen, new
        {
            settingsPanel = settings, androidMitatoURL = "https://www.example.com/partner", iOSMitatoURL = "https://www.example.com/partner",
            startUnlockBoxPanel = startUnlock, ReduceTimerBoxPanel = reduceBox, ReduceDailyBoxPanel = reduceDaily, unlockBoxPanel = unlockBox, rewardPanel = reward,
            missionsPanel = missions, galleryPanel = gallery, shopPanel = shop, loadingPanel = loading, rateMePanel = rate,
            flashBox = Menu.Flash(box), flashDailyReward = Menu.Flash(daily), rewardSkin, cross = Build.Img("Cross", login.gameObject).gameObject, MenuCanvas = menu,
            rewardImage = Build.Img("Icon", reward), box, dailyPrize = daily, rewardButton = openBox, loginButton = login,
            boxTimer = Build.Label("Timer", box.gameObject), dailyPrizeTimer = Build.Label("Timer", daily.gameObject), inGameName = "Game", record = Build.Label("Record", menu),
            rewardQuant = Build.Label("Quantity", Build.Obj("Amount", reward)), rewardAnimator = rewardBox, musicButtonCross = musicCross, sfxButtonCross = sfxCross,
            googlePlay = Build.Blank("GooglePlay"), gameCenter = Build.Blank("GameCenter")
        });
        Build.Add<LetterSpacing>(screen.record.gameObject, new { m_spacing = 10f });
        Build.Set(texts, new
        {
            play = Menu.TmpLabel(play.gameObject, "Label"), shop = Menu.Label(Build.Btn("Shop", menu, screen.ShowShopPanel)), gallery = Menu.Label(Build.Btn("Gallery", menu, screen.ShowGalleryPanel)),
            missions = Menu.Label(Build.Btn("Missions", menu, screen.ShowMissionsPanel)), settingsTitle = Menu.TmpLabel(settings, "Title"),
            connect = Menu.Label(login), connectReward = Build.Label("Reward", login.gameObject), missionTitle, playShop,
            cancelLeaveGame = Menu.Label(Build.Btn("Cancel", leave, shopPanel.HideLeaveGamePanel)), continueLeaveGame = Menu.Label(Build.Btn("Continue", leave, shopPanel.GoToMelvinexShop)),
            descp1Game = Build.Label("Description1", leave), descp2Game = Build.Label("Description2", leave), playGallery, selectGallery = Menu.TmpLabel(gallery, "Title")
        });
    }

    static void Shop()
    {
        Menu.MainCamera();
        var canvas = Build.Obj("Canvas");
        var shop = Build.Add<ShopScreen>(canvas, new { goldCurrent = Build.Label("Gold", canvas) });
        Build.Btn("AddCoins", canvas, shop.IncreaseGold);
    }

    static void Character()
    {
        Menu.MainCamera();
        Menu.Gallery(Build.Obj("GalleryPanel", Build.Obj("Canvas")), Menu.PortraitPrefab());
    }

    /// <summary>The ads manager with its Fyber and Priledex native platforms as children, as the settings server names them.</summary>
    public static GameObject AdsManagerObject()
    {
        var ads = Build.Obj("AdsManager", (Transform)null, typeof(AdsManager));
        var fyber = Build.Obj("Fyber", ads);
        Build.Add<FyberAdsPlatform>(fyber, new { platformName = "Fyber", id = 1 });
        Build.Add<FyberVideoSupport>(fyber, new { delayForRequestRetry = 10f, supportForAndroid = true, supportForIOS = true });
        Build.Add<FyberInterstitialSupport>(fyber, new { delayForRequestRetry = 10f, supportForAndroid = true, supportForIOS = true });
        Build.Add<FyberBannerSupport>(fyber, new { delayForRequestRetry = 10f, supportForAndroid = true, supportForIOS = true });
        var priledex = Build.Obj("PriledexNative", ads);
        Build.Add<PriledexNativeAdsPlatform>(priledex, new { platformName = "Priledex", id = 2 });
        var banner = Build.Prefab("NativeBanner", go =>
        {
            go.AddComponent<RectTransform>();
            var button = Build.Btn("Banner", go);
            Build.Add<NativeBanner>(go, new { image = button.image, bannerButton = button });
        });
        var interstitial = Build.Prefab("NativeInterstitial", go =>
        {
            go.AddComponent<RectTransform>();
            var ad = Build.Add<NativeInterstitial>(go, new { image = Build.Img("Image", go), interstitialButton = Build.Btn("Ad", go), closeButton = Build.Btn("Close", go) });
            ad.closeButton.onClick.AddListener(ad.OnCloseClicked);
            ad.interstitialButton.onClick.AddListener(ad.OnInterstitialClicked);
        });
        Build.Add<PriledexNativeBannerSupport>(priledex, new { bannerPrefab = banner.GetComponent<NativeBanner>(), supportForAndroid = true, supportForIOS = true });
        Build.Add<PriledexNativeInterstitialSupport>(priledex, new { interstitialPrefab = interstitial.GetComponent<NativeInterstitial>(), supportForAndroid = true, supportForIOS = true });
        return ads;
    }

    // The menu scenes' helpers, kept apart from the other scene files' names.
    static class Menu
    {
        public static void MainCamera()
        {
            Build.Obj("Main Camera", (Transform)null, typeof(Camera)).tag = "MainCamera";
        }

        public static void Gallery(GameObject panel, GameObject portrait)
        {
            Build.Add<GalleryPanel>(panel, new
            {
                content = Build.Obj("Content", panel), portraitGalleryPrefab = portrait, currentGold = Build.Label("Gold", panel),
                selectedSkin = Build.Add<SkeletonGraphic>(Build.Obj("Skin", Build.Obj("SkinFrame", panel)))
            });
        }

        public static GameObject PortraitPrefab()
        {
            return Build.Prefab("Portrait", go =>
            {
                go.AddComponent<RectTransform>();
                go.AddComponent<Image>();
                var button = go.AddComponent<Button>();
                button.onClick.AddListener(Build.Add<CharacterPortrait>(go, new
                {
                    portraitAnimator = go.AddComponent<Animator>(), lockAnimator = Build.Add<Animator>(Build.Img("Lock", go).gameObject),
                    imagePortrait = Build.Img("Picture", go), categoryText = Build.Label("Category", go)
                }).SelectCharacter);
            });
        }

        // A runner's skin: its Spine data (run, and jump with the events PlayerGraphics turns into the jump's phases).
        public static GameObject Skin(string id)
        {
            var data = new SkeletonDataAsset { name = id };
            data.animations.Add(new Spine.Animation { Name = "run", Duration = 0.6f });
            data.animations.Add(new Spine.Animation
            {
                Name = "jump", Duration = 0.8f,
                Events = { new Spine.Event(0.27f, "inicio_up"), new Spine.Event(0.4f, "fin_up"), new Spine.Event(0.5f, "inicio_down"), new Spine.Event(0.6f, "fin_down"), new Spine.Event(0.7f, "fin") }
            });
            var fade = new Gradient();
            fade.SetKeys(new[] { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) }, new[] { new GradientAlphaKey(1, 0), new GradientAlphaKey(0.3f, 1) });
            return Build.Prefab(id, go =>
            {
                Build.Add<SkeletonAnimation>(go, new { skeletonDataAsset = data, AnimationName = "run", loop = true });
                Build.Add<PlayerGraphics>(go, new { fadeGradient = fade, jumpCooldown = 0.1f });
            });
        }

        public static List<LibraryMissions.Mission> Missions(params (MissionType type, int reward, int[] goals)[] missions)
        {
            var list = new List<LibraryMissions.Mission>();
            foreach (var m in missions) list.Add(new LibraryMissions.Mission { type = m.type, reward = m.reward, missionGoals = m.goals });
            return list;
        }

        public static (Text, Text, Text, Text, Image) MissionRow(GameObject panel, string name)
        {
            var row = Build.Obj(name, panel);
            return (Build.Label("Title", row), Build.Label("Description", row), Build.Label("Progress", row), Build.Label("Goal", row), Build.Img("Bar", row));
        }

        public static GameObject Flash(Button button)
        {
            var flash = Build.Obj("Flash", button.gameObject);
            Build.Add<FlashRotate>(flash, new { flash1 = Build.Img("Flash1", flash).transform, flash2 = Build.Img("Flash2", flash).transform });
            flash.SetActive(false);
            return flash;
        }

        public static Text Label(Button button) => Build.Label("Label", button.gameObject);

        public static TextMeshProUGUI TmpLabel(GameObject parent, string name) => Build.Add<TextMeshProUGUI>(Build.Obj(name, parent));
    }
}
