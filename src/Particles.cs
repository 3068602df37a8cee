/*
 * Ties one particle system to player events: emission stops when a jump starts and resumes on
 * landing, and the start colour switches to the bullring colour while the player is inside the
 * bullring and back to the current biome's colour on exit. Handlers are attached in OnEnable and
 * detached in OnDisable, so a disabled object reacts to none.
 */
using UnityEngine;

public class Particles : MonoBehaviour 
{
    //bullring
    [SerializeField] Color bullringColor;
    [SerializeField] ParticleSystem particleSystem;

    void Awake() 
    {
        particleSystem = GetComponent <ParticleSystem>();
    }

    void OnEnable() 
    {
        PlayerGraphics.OnStartJumpAnimation += OnStartedJumpAnimation;
        PlayerGraphics.OnGroundJumpAnimation += OnGroundedJumpAnimation;
        MoveBullring.OnPlayerEnter += OnPlayerEntered;
        MoveBullring.OnPlayerExit += OnPlayerExited;
    }

    void OnDisable()
    {
        PlayerGraphics.OnStartJumpAnimation -= OnStartedJumpAnimation;
        PlayerGraphics.OnGroundJumpAnimation -= OnGroundedJumpAnimation;
        MoveBullring.OnPlayerEnter -= OnPlayerEntered;
        MoveBullring.OnPlayerExit -= OnPlayerExited;
    }

    void OnStartedJumpAnimation()
    {
        particleSystem.Stop();
    }

    void OnGroundedJumpAnimation()
    {
        particleSystem.Play();
    }

    void OnPlayerEntered()
    {
        particleSystem.startColor = bullringColor;
    }

    void OnPlayerExited()
    {
        particleSystem.startColor = GameController.instance.currentBiome.GetComponent<Biome>().particleColor;
    }
}
