/*
 * Builds object pools for this biome's two obstacle prefabs on Start and releases them on destroy;
 * while enabled, it reacts to MoveBullring's player enter and exit events by hiding the water
 * object and removing particles on enter, then showing the water and spawning new particles on the
 * player on exit.
 */
using UnityEngine;

public class Biome : MonoBehaviour
{
    [Header("Particles")]
    [SerializeField] private GameObject particlesWater;
    /// <summary>
    /// Holds the particles spawned on exit, so the next enter can destroy them.
    /// </summary>
    private GameObject currentParticles;
    [SerializeField] public Color particleColor;
    [Header("Obstacles")]
    [SerializeField] public GameObject obstaclePrefab;
    [SerializeField] private int maxObstacles;
    [SerializeField] public GameObject animationObstaclePrefab;
    [SerializeField] private int maxAnimationObstacle;
    [Header("Effects")]
    [SerializeField] private GameObject waterPrefab;
    private void OnEnable()
    {
        // Subscriptions are paired with the removals in OnDisable, so a disabled biome ignores
        // bullring events.
        MoveBullring.OnPlayerEnter += OnPlayerEntered;
        MoveBullring.OnPlayerExit += OnPlayerExited;
    }
    private void OnDisable()
    {
        MoveBullring.OnPlayerEnter -= OnPlayerEntered;
        MoveBullring.OnPlayerExit -= OnPlayerExited;
    }
    private void Start()
    {
        PoolManager.instance.CreatePool(obstaclePrefab, maxObstacles);
        PoolManager.instance.CreatePool(animationObstaclePrefab, maxAnimationObstacle);
    }
    private void OnPlayerEntered()
    {
        if(waterPrefab != null)
        {
            waterPrefab.SetActive(false);
        }
        if(currentParticles != null)
        {
            Destroy(currentParticles);
        }
    }
    private void OnPlayerExited()
    {
        if(waterPrefab != null)
        {
            waterPrefab.SetActive(true);
        }
        if(particlesWater != null)
        {
            // Parenting to the Player-tagged object makes the particles follow the player.
            currentParticles = Instantiate(particlesWater, GameObject.FindGameObjectWithTag("Player").transform);
        }
    }
    private void OnDestroy()
    {
        PoolManager.instance.DestroyPool(obstaclePrefab);
        PoolManager.instance.DestroyPool(animationObstaclePrefab);
    }
}
