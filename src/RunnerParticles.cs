/*
 * Pooled particle effect whose start colour becomes the bullring colour when the player enters the
 * bullring.
 */
using UnityEngine;

public class RunnerParticles : PoolObject
{
    [SerializeField] Color bullringColor;
    [SerializeField] ParticleSystem particleSystem;

    void Awake() 
    {
        particleSystem = GetComponent <ParticleSystem>();
    }

    void OnEnable() 
    {
        MoveBullring.OnPlayerEnter += OnPlayerEntered;
    }

    void OnDisable()
    {
        MoveBullring.OnPlayerEnter -= OnPlayerEntered;
    }

    void OnPlayerEntered()
    {
        particleSystem.startColor = bullringColor;
    }

    /// <summary>
    /// Whenever a camera starts seeing it, the colour resets to the current biome's colour.
    /// </summary>
    void OnBecameVisible()
    {
        particleSystem.startColor = GameController.instance.currentBiome.GetComponent<Biome>().particleColor;
    }
}
