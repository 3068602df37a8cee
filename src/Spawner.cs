/*
 * Spawns obstacles, runners and coins on timers, and power-ups by distance travelled, all at this
 * object's position. Update calls SpawnControl only when the shared cooldown lastSpawnTime has
 * passed and spawning is enabled. Each spawn method pushes that cooldown forward and schedules its
 * own next due value. GameController's start and stop events switch spawning on and off, and Awake
 * creates the runner and coin pools once.
 */
using UnityEngine;

public class Spawner : MonoBehaviour
{
    [Header("Commons")]
    [SerializeField] float minTimeBetweenSpawn;

    GameController gameController;
    float lastSpawnTime;
    [SerializeField] bool spawnEnable;

    [Header("ObstacleSpawn")]
    [SerializeField] float minObstacleSpawnTime;
    [SerializeField] float maxObstacleSpawnTime;
    [SerializeField] int maxObstacles;
    float lastObstacleSpawnTime;

    [Header("RunnerSpawn")]
    [SerializeField] GameObject runnerPrefab;
    [SerializeField] float minRunnerSpawnTime;
    [SerializeField] float maxRunnerSpawnTime;
    [SerializeField] int maxRunners;
    float lastRunnerSpawnTime;

    [Header("CoinsSpawn")]
    [SerializeField] GameObject coinPrefab;
    [SerializeField] float minCoinSpawnTime;
    [SerializeField] float maxCoinSpawnTime;
    [SerializeField] int maxCoins;
    float lastCoinSpawnTime;

    [Header("PowerUpSpawn")]
    [SerializeField] GameObject[] powerUpPrefab;
    [SerializeField] float minPowerUpSpawnDistance;
    [SerializeField] float maxPowerUpSpawnDistance;
    /// <summary>
    /// Because this field is static, every Spawner shares one power-up distance threshold.
    /// </summary>
    static float lastPowerUpSpawnDistance;

    void Awake()
    {
        gameController = GameController.instance;

        PoolManager.instance.CreatePool(runnerPrefab, maxRunners);
        PoolManager.instance.CreatePool(coinPrefab, maxCoins);

        // The first spawns are scheduled here without waiting for OnStartSpawn.
        OnStartedSpawn();
    }

    void OnEnable()
    {
        GameController.OnStartSpawn += OnStartedSpawn;
        GameController.OnStopSpawn += OnPlayerDie;
    }

    void OnDisable()
    {
        GameController.OnStartSpawn -= OnStartedSpawn;
        GameController.OnStopSpawn -= OnPlayerDie;
    }

    void Update()
    {
        if(lastSpawnTime < Time.time && spawnEnable)
        {
            SpawnControl();
        }
    }

    void SpawnControl()
    {
        // At most one item spawns per call, checked in the order obstacle, runner, coin, power-up,
        // and later items wait for the cooldown. For example, with minTimeBetweenSpawn 0.5, a
        // runner due together with an obstacle at t = 10 spawns on the first frame after 10.5,
        // unless the obstacle is due again by then.
        bool spawn = false;

        if(lastObstacleSpawnTime < Time.time && !spawn)
        {
            SpawnObstacle();
            spawn = true;
        }

        if(lastRunnerSpawnTime < Time.time && !spawn)
        {
            SpawnRunner();
            spawn = true;
        }


        if(lastCoinSpawnTime < Time.time && !spawn)
        {
            SpawnCoin();
            spawn = true;
        }


        if(lastPowerUpSpawnDistance < gameController.distance && !spawn)
        {
            SpawnPowerUp();
            spawn = true;
        }
    }

    void SpawnObstacle()
    {
        lastSpawnTime = Time.time + minTimeBetweenSpawn;
        lastObstacleSpawnTime = Time.time + Random.Range(minObstacleSpawnTime, maxObstacleSpawnTime);
        // The obstacle prefab is taken from the current biome, so obstacles change with it.
        PoolManager.instance.ReuseObject(gameController.currentBiome.GetComponent<Biome>().obstaclePrefab, transform.position, Quaternion.identity);
    }

    void SpawnRunner()
    {
        lastSpawnTime = Time.time + minTimeBetweenSpawn;
        lastRunnerSpawnTime = Time.time + Random.Range(minRunnerSpawnTime, maxRunnerSpawnTime);
        PoolManager.instance.ReuseObject(runnerPrefab, new Vector3(transform.position.x, transform.position.y, transform.position.z + 0.1f), Quaternion.identity);
    }

    void SpawnCoin()
    {
        lastSpawnTime = Time.time + minTimeBetweenSpawn;
        lastCoinSpawnTime = Time.time + Random.Range(minCoinSpawnTime, maxCoinSpawnTime);
        PoolManager.instance.ReuseObject(coinPrefab, transform.position, Quaternion.identity);
    }

    void SpawnPowerUp()
    {
        lastSpawnTime = Time.time + minTimeBetweenSpawn;
        // Power-ups are scheduled by distance rather than time, and they are instantiated rather
        // than taken from a pool.
        lastPowerUpSpawnDistance = gameController.distance + Random.Range(minPowerUpSpawnDistance, maxPowerUpSpawnDistance);
        var rng = Random.Range(0, powerUpPrefab.Length);
        Instantiate(powerUpPrefab[rng], transform.position, Quaternion.identity);
    }

    void OnStartedSpawn()
    {
        lastObstacleSpawnTime = Time.time + Random.Range(minObstacleSpawnTime, maxObstacleSpawnTime);
        lastRunnerSpawnTime = Time.time + Random.Range(minRunnerSpawnTime, maxRunnerSpawnTime);
        lastCoinSpawnTime = Time.time + Random.Range(minCoinSpawnTime, maxCoinSpawnTime);
        // The first power-up threshold is an absolute distance, not an amount added to
        // gameController.distance.
        lastPowerUpSpawnDistance = Random.Range(minPowerUpSpawnDistance, maxPowerUpSpawnDistance);

        spawnEnable = true;
    }

    void OnPlayerDie()
    {
        spawnEnable = false;
    }
}
