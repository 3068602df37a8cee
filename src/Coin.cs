/*
 * Moves a pooled coin leftward at the shared game speed until the player touches it. After that it
 * flies to the world point under the UI coin icon, and on arrival adds one coin, raises
 * OnCoinTrigger and deactivates itself. Once the magnet event has reached it, a player-layer
 * collider within radius pulls the coin toward the player. getCoin gates the collected path so one
 * coin counts once, and OnObjectReuse clears it and the magnet flag when the pool hands the coin
 * out again.
 */
using UnityEngine;
using System;

public class Coin : PoolObject
{
    /// <summary>
    /// The empty delegate lets the event be raised with no subscribers and no null check.
    /// </summary>
    public static event Action OnCoinTrigger = delegate { };

    [Header("Movement")]
    float speed;
    GameController gameController;

    TrailRenderer trailRenderer;

    [Header("Effects")]
    [SerializeField] GameObject coinEffect;
    [SerializeField] int maxCoinEffect;

    [Header("PowerUps")]
    [SerializeField] float radius;
    [SerializeField] float magnetSpeed;
    [SerializeField] LayerMask playerLayer;
    [SerializeField] bool magnetActive;
    Transform player;

    [Header("UI")]
    [SerializeField] float uiSpeed;
    [SerializeField] Vector3 uiTarget;
    
    /// <summary>
    /// Set on first player contact; switches MoveLogic from scrolling to the UI flight and blocks
    /// both magnet pulls and repeated pickups.
    /// </summary>
    bool getCoin;

    [Header("Sounds")]
    [SerializeField] AudioClip coinSound;


    void Awake()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        gameController = GameController.instance;
        trailRenderer = GetComponentInChildren<TrailRenderer>();
        trailRenderer.enabled = false;


    }

    void Start()
    {
        PoolManager.instance.CreatePool(coinEffect, maxCoinEffect);
        // Computed once at Start from the icon's screen position, then lowered by half a unit.
        uiTarget = Camera.main.ScreenToWorldPoint(InGameMenuScreen.instance.coinCountIcon.transform.position);
        uiTarget.y -= 0.5f;

    }

    void OnEnable()
    {
        PlayerMovement.OnPlayerDead += OnPlayerDie;
        GameController.OnMagnetEnable += OnMagnetEnabled;
    }
    void OnDisable()
    {
        PlayerMovement.OnPlayerDead -= OnPlayerDie;
        GameController.OnMagnetEnable -= OnMagnetEnabled;
    }
    void Update()
    {
        speed = gameController.currentGameSpeed;
        MoveLogic();

        if (magnetActive && !getCoin)
        {
            Magnetized();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" && !getCoin)
        {

            GuiManager.instance.PlaySfxTrack(coinSound);
            trailRenderer.enabled = true;
            getCoin = true;
           
            // Effect comes from the pool created in Start and appears half a unit above the coin.
            PoolManager.instance.ReuseObject(coinEffect, transform.position + Vector3.up * 0.5f, Quaternion.identity);

        }
        // Touching a DisableObjects trigger deactivates the coin whether or not it was collected.
        if (other.tag == "DisableObjects")
        {
            gameObject.SetActive(false);
        }
    }
    void MoveLogic()
    {
        if (getCoin)
        {
            MoveUiCoins();

            // MoveTowards returns the target itself once the remaining distance fits in one step,
            // so this equality is reached.
            if (transform.position == uiTarget)
            {

                // Without a ResourcesManager the count is skipped, but the event still fires and
                // the coin still disappears.
                if(ResourcesManager.instance != null)
                {
                    ResourcesManager.instance.Coins += 1;
                }
                OnCoinTrigger();
                gameObject.SetActive(false);
            }

        }
        else
        {
            transform.Translate(Vector3.left * speed * Time.deltaTime);
        }
    }

    void Magnetized()
    {

        // Only colliders on playerLayer count; any hit pulls the coin toward the Player-tagged
        // transform found in Awake, not toward the hit collider.
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, radius, playerLayer);

        if (hitColliders.Length > 0)
        {
            transform.position = Vector3.MoveTowards(transform.position, player.position, magnetSpeed * Time.deltaTime);


        }


    }

    void MoveUiCoins()
    {
        transform.position = Vector3.MoveTowards(transform.position, uiTarget, uiSpeed * Time.deltaTime);
    }
    public override void OnObjectReuse()
    {
        trailRenderer.enabled = false;
        getCoin = false;
        magnetActive = false;
    }
    void OnPlayerDie()
    {
        // Update reassigns speed from currentGameSpeed each frame, so this zero lasts only until
        // then.
        speed = 0;
    }
    void OnMagnetEnabled()
    {
        magnetActive = true;
    }
}
