/*
 * Shows a slider and icon for whichever sprint, magnet or whistle power-up last raised its
 * activation event, and drains the bar from 1 toward 0 as it runs. Each handler stores a start
 * point and a length, and Update turns them into the remaining fraction. A disable event from
 * GameController resets the state and deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerUpSlider : MonoBehaviour
{
    [SerializeField]
    private Slider powerUpSlider;
    [SerializeField]
    private Image powerUpImage;
    [SerializeField]
    private Sprite shieldImage, sprintImage, magnetImage, whistleImage;

    public static event System.Action OnPowerupActive = delegate { };

    /// <summary>
    /// With PowerUps.None, Update matches no case and leaves the slider as it was.
    /// </summary>
    private PowerUps currentPowerUp;
    private GameController gameController;
    private float powerUpDuration;
    /// <summary>
    /// Holds the distance at activation for sprint, or the Time.time at activation for magnet and
    /// whistle; powerUpDuration uses the same unit.
    /// </summary>
    private float startPowerUp;

    private void Awake()
    {
        gameController = GameController.instance;
    }

    private void OnEnable()
    {
        Sprint.OnSprintActive += OnSprintActived;
        GameController.OnSprintDisable += OnPowerUpDisabled;

        Magnet.OnMagnetActive += OnMagnetActived;
        GameController.OnMagnetDisable += OnPowerUpDisabled;

        Whistle.OnWhistleActive += OnWhistleActived;
        GameController.OnWhistleDisable += OnPowerUpDisabled;
    }

    private void OnDisable()
    {
        Sprint.OnSprintActive -= OnSprintActived;
        GameController.OnSprintDisable -= OnPowerUpDisabled;

        Magnet.OnMagnetActive -= OnMagnetActived;
        GameController.OnMagnetDisable -= OnPowerUpDisabled;

        Whistle.OnWhistleActive -= OnWhistleActived;
        GameController.OnWhistleDisable -= OnPowerUpDisabled;
    }

    private void Update()
    {
        switch (currentPowerUp)
        {
            case PowerUps.Sprint:
                // Sprint drains by distance covered: with sprintDistance 200, a start at 1000 and
                // a current distance of 1050, the value is 1 - 50/200 = 0.75.
                powerUpSlider.value = 1f - (gameController.distance - startPowerUp) / powerUpDuration;
                break;
            case PowerUps.Magnet:
                powerUpSlider.value = 1f - (Time.time - startPowerUp) / powerUpDuration;
                break;
            case PowerUps.Whistle:
                powerUpSlider.value = 1f - (Time.time - startPowerUp) / powerUpDuration;
                break;
        }
    }

    private void OnSprintActived(float sprintDistance, float sprintSpeed)
    {
        print("Sprint");
        powerUpDuration = sprintDistance;
        powerUpImage.sprite = sprintImage;
        startPowerUp = gameController.distance;

        currentPowerUp = PowerUps.Sprint;

        OnPowerupActive();
    }

    private void OnMagnetActived(float duration)
    {
        print("Magnet");
        powerUpDuration = duration;
        powerUpImage.sprite = magnetImage;
        startPowerUp = Time.time;

        currentPowerUp = PowerUps.Magnet;

        OnPowerupActive();
    }

    private void OnWhistleActived(float duration)
    {
        print("Whistle");
        powerUpDuration = duration;
        powerUpImage.sprite = whistleImage;
        startPowerUp = Time.time;

        currentPowerUp = PowerUps.Whistle;

        OnPowerupActive();
    }

    /// <summary>
    /// Deactivating runs OnDisable, which unsubscribes every handler, so activation events are
    /// missed until the object is enabled again.
    /// </summary>
    private void OnPowerUpDisabled()
    {
        currentPowerUp = PowerUps.None;
        gameObject.SetActive(false);
    }
}
