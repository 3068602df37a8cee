// The Game scene (build index 3): the race, as its scene file would hold it.
using System;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    static void Game()
    {
        // Layer 8 holds the obstacles, layer 9 the player; lanes lie along z, the race runs along -x.
        var obstacles = (LayerMask)(1 << 8);
        float segment = 5f * Screen.width / Screen.height * 2 / 9, playerX = -3 * segment;
        float[] lanes = { 2, 0, -2 };
        var data = new SkeletonDataAsset
        {
            name = "Race",
            animations =
            {
                new Spine.Animation { Name = "run", Duration = 0.5f },
                new Spine.Animation { Name = "Knock", Duration = 0.5f },
                new Spine.Animation { Name = "animation", Duration = 0.5f },
                new Spine.Animation
                {
                    Name = "jump", Duration = 1f,
                    Events = { new Spine.Event(0.25f, "inicio_up"), new Spine.Event(0.35f, "fin_up"), new Spine.Event(0.75f, "inicio_down"), new Spine.Event(0.85f, "fin_down"), new Spine.Event(0.95f, "fin") }
                }
            }
        };
        var fade = new Gradient();
        fade.SetKeys(new[] { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) }, new[] { new GradientAlphaKey(1, 0), new GradientAlphaKey(0.2f, 1) });

        GameObject At(string name, GameObject parent, float x, float y, float z, params Type[] components)
        {
            var go = Build.Obj(name, parent, components);
            go.transform.localPosition = new Vector3(x, y, z);
            return go;
        }
        GameObject Obj(string name, params Type[] components) => At(name, null, 0, 0, 0, components);
        SkeletonAnimation Skel(GameObject go, string animation = "run") => Build.Add<SkeletonAnimation>(go, new { skeletonDataAsset = data, AnimationName = animation, loop = true });
        SphereCollider Sphere(GameObject go, float radius, float y) => Build.Add<SphereCollider>(go, new { radius, isTrigger = true, center = new Vector3(0, y, 0) });
        void Draw(GameObject go, float w, float h) => Build.Add<SpriteRenderer>(go, new { sprite = Build.Blank(go.name), size = new Vector3(w, h, 1) });
        GameObject Drawn(string name, GameObject parent, float w, float h) { var go = Build.Obj(name, parent); Draw(go, w, h); return go; }
        Transform Tile(string name, float w, float h) => Build.Prefab(name, go => Draw(go, w, h)).transform;
        GameObject Effect(string name) => Build.Prefab(name, go => go.AddComponent<ParticleSystem>());
        AudioClip Clip(string name) => new AudioClip { name = name };

        // Prefabs.
        var effect = Effect("PowerUpEffect");
        var sound = Clip("powerup");
        GameObject Visual(string name) => Build.Prefab(name, go => { Skel(go, "animation"); Build.Add<GraphicsPowerUp>(go, new { offset = new Vector3(0, 0.5f, -0.1f), fadeGradient = fade }); });
        GameObject Pickup(string name, Type script, object fields) => Build.Prefab(name, go =>
        {
            Sphere(go, 0.4f, 0.5f);
            Build.Set(go.AddComponent(script), fields);
            Drawn("Graphic", go, 0.8f, 0.8f).AddComponent<Rotate>();
        });
        var shield = Pickup("Shield", typeof(Shield), new { shield = Visual("ShieldVisual"), powerUpSound = sound, powerUpEffect = effect });
        var sprint = Pickup("Sprint", typeof(Sprint), new { sprintDistance = 200f, sprintSpeed = 10f, sprint = Visual("SprintVisual"), powerUpSound = sound, powerUpEffect = effect });
        var magnet = Pickup("Magnet", typeof(Magnet), new { magnetTime = 8f, magnet = Visual("MagnetVisual"), powerUpSound = sound, powerUpEffect = effect });
        var whistle = Pickup("Whistle", typeof(Whistle), new { whistleTime = 8f, whistle = Visual("WhistleVisual"), powerUpSound = sound, powerUpEffect = effect });
        var kulumutxu = Pickup("Kulumutxu", typeof(Kulumutxu), new { powerUpSound = sound, powerUpEffect = effect });

        var explosion = Build.Prefab("BoxExplosion", go => { Skel(go, null); Build.Add<MoveAnimation>(go); });
        GameObject Obstacle(string name) => Build.Prefab(name, go =>
        {
            go.tag = "Obstacle";
            go.layer = 8;
            Sphere(go, 0.2f, 0.2f);
            Build.Add<MoveObstacle>(go, new { collisionSound = Clip("hit"), explosionSound = Clip("explosion") });
            Drawn("Graphic", go, 0.5f, 0.4f);
        });
        Transform NewBiome(string name, Color particleColor, bool water) => Build.Prefab(name, go =>
        {
            Drawn("Ground", go, 40, 6);
            Build.Add<Biome>(go, new
            {
                particleColor, obstaclePrefab = Obstacle(name + "Box"), maxObstacles = 9, animationObstaclePrefab = explosion, maxAnimationObstacle = 4,
                waterPrefab = water ? Drawn("Water", go, 40, 1) : null, particlesWater = water ? Effect("WaterDrops") : null
            });
        }).transform;
        var biomes = new[] { NewBiome("City", new Color(0.8f, 0.7f, 0.5f), false), NewBiome("Field", new Color(0.5f, 0.8f, 0.3f), false), NewBiome("River", new Color(0.4f, 0.6f, 1f), true) };

        var bullring = Build.Prefab("Bullring", go =>
        {
            Build.Add<MoveBullring>(go, new { crowdAudio = Clip("crowd") });
            Build.Add<CapsuleCollider>(go, new { radius = 3f, height = 24f, direction = 0, isTrigger = true });
            Drawn("Arena", go, 24, 6);
            Sphere(At("Recount", go, 8, 0, 0, typeof(BullringRecount)), 3f, 0.7f);
            Skel(At("Crowd", go, 0, 3, 6, typeof(RunRandomAnimationScript)));
            Build.Obj("Visibility", go, typeof(DestroyObject));
        }).transform;

        GameObject Body(string name) => Build.Prefab(name, go => Skel(go));
        GameObject Head(string name) => Build.Prefab(name, go => { Build.Add<HeadMove>(go, new { uiSpeed = 15f }); Draw(go, 0.5f, 0.5f); });
        var runner = Build.Prefab("Runner", go =>
        {
            go.tag = "Follower";
            Build.Add<RunnerGraphics>(go, new { runners = new[] { Body("RunnerBodyA"), Body("RunnerBodyB") }, headers = new[] { Head("RunnerHeadA"), Head("RunnerHeadB") } });
            Build.Add<Runner>(go, new { offsetXRange = new Vector2(-1, 0), offsetZRange = new Vector2(-0.4f, 0.4f), followSound = Clip("follow"), waitSpeed = 3f, chaseSpeed = 4f });
            Build.Add<RunnerKnocked>(go, new { speed = 10f, arcHeight = 3f });
            Build.Add<ObstacleDetection>(go, new { radius = 1.2f, obstacleLayer = obstacles, initialVelocity = 9f, horizontalVelocity = 0.5f });
            Build.Add<CountRunners>(go, new { explosionAnimation = Effect("DeliverExplosion"), deliverSound = Clip("deliver") });
            Build.Add<Rigidbody>(go, new { useGravity = false });
            Build.Add<CapsuleCollider>(go, new { radius = 0.3f, height = 2f, direction = 2, isTrigger = true, center = new Vector3(0, 0.7f, 0) });
            Build.Add<RunnerParticles>(Build.Obj("Dust", go, typeof(ParticleSystem)), new { bullringColor = new Color(0.9f, 0.8f, 0.6f) });
        });
        var coinEffect = Build.Prefab("CoinEffect", go => { go.AddComponent<Animator>(); Build.Add<PoolDisable>(go, new { disableTime = 0.5f }); });
        var coin = Build.Prefab("Coin", go =>
        {
            Sphere(go, 0.3f, 0.5f);
            Build.Add<Coin>(go, new { coinEffect, maxCoinEffect = 10, radius = 6f, magnetSpeed = 12f, playerLayer = (LayerMask)(1 << 9), uiSpeed = 20f, coinSound = Clip("coin") });
            Build.Obj("Trail", go, typeof(TrailRenderer));
            Build.Add<CoinRotation>(Drawn("Graphic", go, 0.6f, 0.6f), new { rotationSpeed = 180f });
        });

        // The world.
        At("Main Camera", null, 0, 2, -10, typeof(Camera), typeof(TCP2_CameraDepth), typeof(TCP2_ShaderUpdateUnityTime)).tag = "MainCamera";
        Obj("PoolManager", typeof(PoolManager));
        var laneParent = Obj("Lanes");
        var laneUp = At("Up", laneParent, 0, 0, lanes[0]).transform;
        var laneMiddle = At("Middle", laneParent, 0, 0, lanes[1]).transform;
        var laneDown = At("Down", laneParent, 0, 0, lanes[2]).transform;

        var player = At("Player", null, playerX, 0, 0);
        player.tag = "Player";
        player.layer = 9;
        Build.Add<Rigidbody>(player, new { useGravity = false });
        Build.Add<CapsuleCollider>(player, new { radius = 0.3f, height = 1.4f, center = new Vector3(0, 0.7f, 0) });
        Build.Add<PlayerMovement>(player, new { upLane = laneUp, middleLane = laneMiddle, downLane = laneDown, startPosition = 2, maxPosition = 3, laneSpeed = 5f, immuneTime = 1f, positionSpeed = 5f, timeToUpdatePosition = 10f });
        Build.Add<PlayerJump>(player, new { verticalVelocity = 7f, horizontalVelocity = 0.3f, radius = 1f, layerMask = obstacles, jumpSound = Clip("jump") });
        Build.Add<PlayerController>(player);
        Build.Add<FollowersPositions>(player, new { maxFollowers = 10 });
        Build.Add<KnockUpPlayer>(player, new { trajectory = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.6f, 4), new Keyframe(2, -6)), speed = 0.3f, rotationSpeed = 360f });
        Build.Add<PlayerSounds>(player);
        At("Root", player, 0, 1, 0).tag = "Root";
        Build.Add<Particles>(Build.Obj("Dust", player, typeof(ParticleSystem)), new { bullringColor = new Color(0.9f, 0.8f, 0.6f) });
        Build.Add<Shadow>(Drawn("Shadow", null, 1, 0.3f), new { target = player.transform });

        // The herd runs in the three lanes behind one trigger.
        var bulls = At("Bulls", null, playerX - segment, 0, 0, typeof(RandomizeBulls));
        bulls.tag = "Bull";
        Build.Add<Rigidbody>(bulls, new { isKinematic = true });
        Build.Add<CapsuleCollider>(bulls, new { radius = 0.6f, height = 5.2f, direction = 2, isTrigger = true, center = new Vector3(0, 0.7f, 0) });
        Build.Add<BullMovement>(bulls, new { speed = 3f, gameOverSpeed = 0f, playerPosition = 3, bullSound = Clip("bull") });
        Build.Add<BullGraphics>(bulls, new { knockSound = Clip("knock") });
        foreach (float z in lanes)
            Skel(At("Bull", bulls, 0, 0, z));

        var game = Build.Add<GameController>(Obj("GameController"), new
        {
            gameSpeed = 5f, changeBiomeTime = 1f, player, firstBullringPoint = 500f, distanceBetweenBullrings = 250f,
            bulls = bulls.transform, bullringBiome = bullring, pamplonaBiome = biomes[0], biomesPrefabs = biomes
        });

        // The screen.
        var canvas = Obj("Canvas");
        var menu = Build.Add<InGameMenuScreen>(canvas);
        Text Caption(GameObject button) => Build.Label("Label", button);
        GameObject Btn(string name, GameObject parent, UnityAction onClick) => Build.Btn(name, parent, onClick).gameObject;

        var hud = Build.Panel("HUD", canvas, true);
        var coinIcon = At("CoinIcon", hud, 1700, 1000, 0, typeof(Image), typeof(Animator));
        var runnerCount = Build.Panel("RunnerCount", canvas);
        runnerCount.transform.localPosition = new Vector3(150, 1000, 0);
        var pause = Btn("Pause", hud, menu.PauseGame);
        var slider = Build.Obj("PowerUpSlider", hud, typeof(Slider));
        slider.SetActive(false);
        Build.Add<PowerUpSlider>(slider, new
        {
            powerUpSlider = slider.GetComponent<Slider>(), powerUpImage = Build.Img("Icon", slider),
            shieldImage = Build.Blank("shield"), sprintImage = Build.Blank("sprint"), magnetImage = Build.Blank("magnet"), whistleImage = Build.Blank("whistle")
        });
        var kulumutxuPanel = Build.Panel("KulumutxuPanel", canvas);

        var pauseMenu = Build.Panel("PauseMenu", canvas);
        Btn("Resume", pauseMenu, menu.ResumeGame);
        Btn("Retry", pauseMenu, menu.ResetLevel);
        Btn("Home", pauseMenu, menu.BackHome);
        var musicCross = Build.Img("Cross", Btn("Music", pauseMenu, menu.OnClickMusic));
        var sfxCross = Build.Img("Cross", Btn("Sfx", pauseMenu, menu.OnClickSFX));

        var continueMenu = Build.Panel("ContinueMenu", canvas);
        var keepPlaying = Build.Label("Title", continueMenu);
        var kulumutxuCount = Build.Label("KulumutxuCount", continueMenu);
        var kulumutxuText = Caption(Btn("Kulumutxu", continueMenu, menu.ContinueGame));
        var video = Btn("Video", continueMenu, menu.ContinueWatchVideo);
        var finish = Btn("Finish", continueMenu, menu.FinishGame);
        var finish2 = Btn("Finish2", continueMenu, menu.FinishGame);
        finish2.SetActive(false);
        var shop = Build.Panel("ShopPanel", canvas);
        var shopCoins = Build.Label("Coins", shop);
        Btn("Close", shop, () => menu.HidePanel(shop));

        var finishMenu = Build.Panel("FinishMenu", canvas);
        var coinsLabel = Build.Label("CoinsLabel", finishMenu);
        var finishCoins = Build.Label("Coins", finishMenu);
        var raceCoins = Build.Label("RaceCoins", finishMenu);
        var distanceLabel = Build.Label("DistanceLabel", finishMenu);
        var finishDistance = Build.Label("Distance", finishMenu);
        var retry = Caption(Btn("Retry", finishMenu, menu.ResetLevel));
        foreach (var panel in new[] { pauseMenu, continueMenu, shop, finishMenu })
            panel.GetComponent<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;
        var exit = Caption(Btn("Home", finishMenu, menu.BackHome));

        Build.Set(menu, new
        {
            runnerCountPanel = runnerCount, runnerCountText = Build.Label("Count", runnerCount, "00000"),
            coinCountIcon = coinIcon, coinCountText = Build.Add<TextMeshProUGUI>(Build.Obj("Coins", coinIcon)),
            kulumutxuPanel, kulumutxuPanelText = Build.Label("Count", kulumutxuPanel),
            pauseMenu, homeScreen = "MainMenu", inGameMenu = hud, musicButtonCross = musicCross, sfxButtonCross = sfxCross,
            continueMenu, videoButton = video, finishButton = finish, finishButton2 = finish2, kulumutxuText, kulumutxuCountText = kulumutxuCount, shopPanel = shop,
            finishMenu, finishCoinsText = finishCoins, finishDistanceText = finishDistance, finishCurrentCoinText = raceCoins, shopCoinsText = shopCoins,
            distanceCountText = Build.Add<TextMeshProUGUI>(Build.Obj("Distance", hud)), sliderPowerUp = slider
        });
        Build.Add<InGameLocation>(canvas, new
        {
            exit, retry, keepPlaying, watchVideo = Caption(video), finish = Caption(finish), finish2 = Caption(finish2), coins = coinsLabel, distance = distanceLabel
        });

        // Stored power-ups: each button spends one and starts it on the player, as the pickup would.
        var powerUpPanel = Build.Panel("PowerUpPanel", canvas, true);
        var stock = Build.Add<PowerUpPanel>(powerUpPanel);
        Button Stock(string name, UnityAction use) => Build.Btn(name, powerUpPanel, use);
        var shieldButton = Stock("Shield", () => { stock.UseShieldPowerUp(); shield.GetComponent<Shield>().InitShield(player.transform); });
        var sprintButton = Stock("Sprint", () => { stock.UseSprintPowerUp(); sprint.GetComponent<Sprint>().InitSprint(player.transform); });
        var magnetButton = Stock("Magnet", () => { stock.UseMagnetPowerUp(); magnet.GetComponent<Magnet>().InitMagnet(player.transform); });
        var whistleButton = Stock("Whistle", () => { stock.UseWhistlePowerUp(); whistle.GetComponent<Whistle>().InitWhistle(player.transform); });
        Build.Set(stock, new
        {
            shieldButton, sprintButton, magnetButton, whistleButton,
            shieldText = Build.Label("Count", shieldButton.gameObject), sprintText = Build.Label("Count", sprintButton.gameObject),
            magnetText = Build.Label("Count", magnetButton.gameObject), whistleText = Build.Label("Count", whistleButton.gameObject)
        });

        var tutorial = Build.Obj("Tutorial", canvas);
        Build.Add<Tutorial>(tutorial, new { radius = 1f, obstacleLayer = obstacles, swipe = Build.Img("Swipe", tutorial).gameObject, touch = Build.Img("Touch", tutorial).gameObject, powerUpPanel, pauseButton = pause, waitTime = 1f });
        tutorial.SetActive(false);

        var jump = Build.Btn("Jump", canvas);
        jump.onClick.AddListener(jump.gameObject.AddComponent<TouchController>().JumpButton);
        var laneScroll = Build.Add<Scrollbar>(Build.Obj("LaneScroll", canvas, typeof(Image)), new { value = 0.5f });
        var debugText = Build.Label("DebugText", canvas);
        Build.Add<DebugText>(debugText.gameObject, new { debugText });

        Build.Set(game, new { tutorial });

        // The race.
        var spawners = Obj("Spawners");
        foreach (float z in lanes)
            Build.Add<Spawner>(At("Spawner", spawners, 10, 0, z), new
            {
                minTimeBetweenSpawn = 0.4f, minObstacleSpawnTime = 3f, maxObstacleSpawnTime = 8f, maxObstacles = 9,
                runnerPrefab = runner, minRunnerSpawnTime = 4f, maxRunnerSpawnTime = 9f, maxRunners = 20,
                coinPrefab = coin, minCoinSpawnTime = 0.6f, maxCoinSpawnTime = 2f, maxCoins = 20,
                powerUpPrefab = new[] { shield, sprint, magnet, whistle, kulumutxu }, minPowerUpSpawnDistance = 150f, maxPowerUpSpawnDistance = 300f
            });
        var disable = At("DisableObjects", null, -13, 0, 0);
        disable.tag = "DisableObjects";
        Build.Add<Rigidbody>(disable, new { isKinematic = true });
        Sphere(disable, 3f, 0.5f);

        var backgrounds = Obj("Backgrounds");
        Build.Add<BackgroundElement>(At("Hills", backgrounds, 0, 3, 20), new { backgroundPrefab = Tile("Hill", 12, 4), speedOffset = 4f });
        Build.Add<BackgroundElement>(At("Houses", backgrounds, 0, 1, 8), new { backgroundPrefab = Tile("House", 8, 5), speedOffset = 1.5f });
        var spectators = Build.Prefab("Spectators", go => { Draw(go, 3, 2); Skel(go); go.AddComponent<RunRandomAnimationScript>(); });
        Build.Add<RandomBackgroundElement>(At("Scenery", backgrounds, -10, 0, 4), new
        {
            backgroundPrefab = new[] { Tile("Tree", 2, 4), Tile("Lamp", 1, 4), spectators.transform }, repeatNumber = 6,
            speedOffset = 1f, offsetMin = new Vector2(1, 0), offsetMax = new Vector2(4, 0.3f)
        });

        Build.Add<ScrollInput>(Obj("Input", typeof(SwipeManager)), new { laneScroll });
        Obj("FPSDisplay", typeof(FPSDisplay));
        Obj("ReporterGUI", typeof(Reporter), typeof(ReporterGUI));
    }
}
