/*
 * Runs the game as a singleton: it accumulates distance from currentGameSpeed, raises static
 * events that start and stop spawning, times power-ups, and reacts to death and continue.
 * Bullrings are placed ahead at growing distance gaps. Entering a bullring swaps the biome after a
 * realtime delay, choosing a prefab other than the last two, and leaving it resumes spawning.
 * Sprint ends at a distance, magnet and whistle at a time, and each raises its enable event every
 * frame while active.
 */
using System;
using System.Collections;
using UnityEngine;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Set by the first GameController to wake; later ones destroy their GameObject.
    /// </summary>
    public static GameController instance;
    #region Events

    public static event Action OnStartGame = delegate { };
    public static event Action OnStartSpawn = delegate { };
    public static event Action OnStopSpawn = delegate { };
    public static event Action OnContinueGame = delegate { };
    public static event Action OnEnablePlayerCollider = delegate { };
    public static event Action OnSprintEnable = delegate { };
    public static event Action OnSprintDisable = delegate { };
    public static event Action OnMagnetEnable = delegate { };
    public static event Action OnMagnetDisable = delegate { };
    public static event Action OnWhistleEnable = delegate { };
    public static event Action OnWhistleDisable = delegate { };
    public static event Action OnIsReset = delegate { };
    public static event Action OnFinishGame = delegate { };
    /// <summary>
    /// Carries the distance added this frame, not the running total.
    /// </summary>
    public static event Action<float> OnDistanceRun = delegate{ };

    #endregion
    [Header("Game")]
    [SerializeField] float startTime;
    [SerializeField] float gameSpeed;
    [SerializeField] float changeBiomeTime = 1;
    /// <summary>
    /// Movers read this each frame to scroll leftward, so 0 stops the world.
    /// </summary>
    [SerializeField] public float currentGameSpeed = 5;
    [SerializeField] public float distance;
    public bool inGame;
    [SerializeField] GameObject player;
    [SerializeField] GameObject tutorial;
    public int deadTimes = 0;

    [Header("Bullring")]
    [SerializeField] float firstBullringPoint;
    [SerializeField] float distanceBetweenBullrings;
    [SerializeField] float nextBullringPoint;
    int bullringSpawnedCount;
    bool bullringSpawn;

    public Transform bulls;
    /// <summary>
    /// Used both to place a bullring ahead of the controller and to trigger it that much earlier.
    /// </summary>
    const int BULLRINGHEIGHT = 30;

    [Header("Biomes")]
    [SerializeField] Transform bullringBiome;
    [SerializeField] Transform pamplonaBiome;
    [SerializeField] Transform[] biomesPrefabs;
    [HideInInspector] public Transform currentBiome;
    /// <summary>
    /// previousBiome and lastBiome are the two indices ChangeBiome excludes; both start at 0, so
    /// index 0 is skipped on the first change.
    /// </summary>
    int previousBiome;
    int lastBiome;


    [Header("PowerUps")]
    float sprintStopDistance;
    float magnetStopTime;
    public float whistleStopTime;
    bool inSprint;
    bool inMagnet;
    public bool inWhistle;
    public float time;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
        }

        // Runs in Awake so the speed and first biome exist before other objects' Start.
        InitGame();
    }

    private void Start()
    {
        if (PlayerDataLogic.instance.playerData.tutorialDone == false)
        {
            tutorial.SetActive(true);
        }

        // Started by name, so the string must match the coroutine method's name.
        StartCoroutine("WaitInitPlayer");

    }

    void OnEnable()
    {
        MoveBullring.OnPlayerEnter += OnPlayerEntered;
        MoveBullring.OnPlayerExit += OnPlayerExited;

        PlayerMovement.OnPlayerDead += OnPlayerDie;

        InGameMenuScreen.OnContinueGame += OnContinuedGame;

        Sprint.OnSprintActive += OnSprintActived;
        Magnet.OnMagnetActive += OnMagnetActived;
        Whistle.OnWhistleActive += OnWhistleActived;

        MainMenuScreen.OnStartGame += OnStartedGame;

        GuiManager.OnChangeSkin += InstanciateGraphics;
    }

    void OnDisable()
    {
        MoveBullring.OnPlayerEnter -= OnPlayerEntered;
        MoveBullring.OnPlayerExit -= OnPlayerExited;

        PlayerMovement.OnPlayerDead -= OnPlayerDie;

        InGameMenuScreen.OnContinueGame -= OnContinuedGame;

        Sprint.OnSprintActive -= OnSprintActived;
        Magnet.OnMagnetActive -= OnMagnetActived;
        Whistle.OnWhistleActive -= OnWhistleActived;
        
        MainMenuScreen.OnStartGame -= OnStartedGame;
        GuiManager.OnChangeSkin -= InstanciateGraphics;

    }

    private void Update()
    {
        time = Time.time;
        GameLogic();

    }

    void InitGame()
    {
        currentGameSpeed = gameSpeed;
        currentBiome = Instantiate(pamplonaBiome);
        // Listeners see a stop first, then OnStartedGame raises reset, start and spawn in that
        // order.
        OnStopSpawn();
        OnStartedGame();
    }
    void OnStartedGame()
    {
        nextBullringPoint = firstBullringPoint;
        startTime = Time.time;

        inGame = true;
        OnIsReset(); 
        OnStartGame(); 
        OnStartSpawn();
    }

    void GameLogic()
    {
        if (inGame)
        {
            if (currentGameSpeed != 0)
            {
                // Distance grows at twice the speed; e.g. speed 5 over a 0.02 s frame adds 0.2.
                distance = distance + (Time.deltaTime * currentGameSpeed *2);
                OnDistanceRun(Time.deltaTime * currentGameSpeed * 2);
                
            }

            // Both sides are halved, so this equals distance >= nextBullringPoint - 60; e.g. with
            // point 500 at speed 5 it fires at distance 440, after 44 seconds.
            if (((nextBullringPoint / 2) - BULLRINGHEIGHT) <= (distance/2) && bullringSpawn == false)
            {
                bullringSpawn = true;
                InstanciateBullring();
            }

            if (inSprint)
            {
                setSprint();
            }

            if (inMagnet)
            {
                setMagnet();
            }

            if (inWhistle)
            {
                setWhistle();
            }
        }
    }

    void setSprint()
    {
        // Past the stop distance, the base speed returns and OnSprintDisable fires once; until
        // then, OnSprintEnable fires every frame.
        if (sprintStopDistance < distance)
        {
            currentGameSpeed = gameSpeed;
            inSprint = false;
            OnSprintDisable();
        }
        else
        {
            OnSprintEnable();
        }
    }

    void setMagnet()
    {

        // Expiry is only checked while inGame, against scaled game time.
        if (Time.time > magnetStopTime)
        {
            inMagnet = false;
            OnMagnetDisable();
        }
        else
        {
            OnMagnetEnable();
        }
    }
    void setWhistle()
    {
        if (Time.time > whistleStopTime)
        {
            inWhistle = false;
            OnWhistleDisable();
        }
        else
        {
            OnWhistleEnable();
        }
    }

    void InstanciateBullring()
    {
        OnStopSpawn();
        Instantiate(bullringBiome, new Vector3(transform.position.x+ BULLRINGHEIGHT, transform.position.y, transform.position.z), Quaternion.identity);

        bullringSpawnedCount += 1;
        // Gaps widen each time; with first point 500 and gap 100 the points run 500, 1100, 1800.
        nextBullringPoint = nextBullringPoint + firstBullringPoint + (distanceBetweenBullrings * bullringSpawnedCount);
    
        bullringSpawn = false;
    }

    void OnPlayerEntered()
    {
        StartCoroutine("ChangeBiome");
    }
    void OnPlayerExited()
    {
        OnStartSpawn();
    }

    IEnumerator ChangeBiome()
    {
        // Realtime wait, so timeScale does not stretch it; on the first change the destroyed biome
        // is the Pamplona instance from InitGame.
        yield return new WaitForSecondsRealtime(changeBiomeTime);
        Destroy(currentBiome.gameObject);

        int rng;
        // Needs at least three prefabs once lastBiome and previousBiome differ, or no index can
        // pass.
        do
        {
            rng = UnityEngine.Random.Range(0, biomesPrefabs.Length);
        }
        while (rng == lastBiome || rng == previousBiome);

        previousBiome = lastBiome;
        lastBiome = rng;
        currentBiome = Instantiate(biomesPrefabs[rng]);

    }

    IEnumerator WaitInitPlayer()
    {
        // After a tiny realtime wait, the selected runner's skin prefab is added under the player.
        yield return new WaitForSecondsRealtime(0.001f);
        Instantiate(LibraryRunners.instance.GetRunner(LibraryRunners.instance.GetSelectedRunner().nameId).skin, player.transform);
    }

    void InstanciateGraphics()
    {
        // Destroy is deferred to the end of the frame, so the check below still finds the old
        // skeletons; a new skin is added only when one existed before.
        var skeletonAnimations = player.GetComponentsInChildren<Spine.Unity.SkeletonAnimation>();
        foreach (Spine.Unity.SkeletonAnimation skeletonAnimation in skeletonAnimations)
        {
            Destroy(skeletonAnimation.gameObject);
        }
        if (player.GetComponentInChildren<Spine.Unity.SkeletonAnimation>() != null)
        {
            Instantiate(LibraryRunners.instance.GetRunner(LibraryRunners.instance.GetSelectedRunner().nameId).skin, player.transform);
        }
    }


    void OnPlayerDie()
    {

        // The inGame guard makes repeated death events count once per run.
        if (inGame)
        {
            deadTimes++;
            currentGameSpeed = 0;
            inGame = false;
            OnFinishGame();

        }
    }
    void OnContinuedGame()
    {

        // Speed is restored before OnContinueGame is raised, so listeners read the base speed.
        currentGameSpeed = gameSpeed;
        OnContinueGame();

        inGame = true;
    }
    void OnSprintActived(float sprintDistance, float sprintSpeed)
    {
        // Stop point is absolute; e.g. at distance 300 with sprintDistance 50, sprint ends once
        // distance exceeds 350.
        sprintStopDistance = sprintDistance + distance;
        currentGameSpeed = sprintSpeed;
        inSprint = true;
    }

    void OnMagnetActived(float magnetDuration)
    {
        // E.g. activated at time 12 with duration 8, it expires after 20.
        magnetStopTime = Time.time + magnetDuration;
        inMagnet = true;
    }

    void OnWhistleActived(float whistleDuration)
    {
        whistleStopTime = Time.time + whistleDuration;
        inWhistle = true;
    }
}
