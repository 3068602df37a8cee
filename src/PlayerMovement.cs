/*
 * Moves the runner on two axes: z eases toward one of three lane transforms, and x eases toward a
 * column in a screen width split into nine equal slices. Other components send input, game-state,
 * shield, sprint and obstacle events through static event subscriptions. Each handler changes
 * currentLane or currentPosition and then recomputes the matching target. Update steps the runner
 * one column forward whenever timeToUpdatePosition seconds pass without a hit. Movement blends the
 * transform toward both targets every frame.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(CapsuleCollider))]
public class PlayerMovement : MonoBehaviour
{
    [Header("Components")]

    [SerializeField] private Transform upLane = null;
    [SerializeField] private Transform middleLane = null;
    [SerializeField] private Transform downLane = null;
    /// <summary>
    /// Index into the Lane constants; InitValues overrides the inspector value with the middle
    /// lane.
    /// </summary>
    [SerializeField] private int currentLane = 0;
    /// <summary>
    /// World z of the chosen lane, used by Movement as its z target.
    /// </summary>
    private float targetLane = 0;

    /// <summary>
    /// Time.time of the last column change, hit or shield pickup; both the forward-step interval
    /// and the hit immunity window are measured from it.
    /// </summary>
    private float lastTimeHit = 0;
    [SerializeField] private int startPosition = 0;
    [SerializeField] private int maxPosition = 0;
    /// <summary>
    /// Column index; its x target is currentPosition * screenSegment + initialPosition, and
    /// maxPosition caps forward steps.
    /// </summary>
    [SerializeField] private int currentPosition = 0;

    private float initialPosition = 0;
    private float targetPosition = 0;

    /// <summary>
    /// Width of one column in world units, set in InitValues.
    /// </summary>
    private float screenSegment = 0;

    [Header("PowerUp")]
    public bool shieldUp = false;
    public bool invincible = false;

    private const int SCREENDIVISIONS = 9;

    [Header("Movement")]
    [SerializeField] private float laneSpeed = 5;
    [SerializeField] private float immuneTime = 1;

    [Header("Position")]
    [SerializeField] private float positionSpeed = 5;
    [SerializeField] private float timeToUpdatePosition = 10;

    /// <summary>
    /// Ordered from DOWN = 0 to UP = 2 so that ++ moves up a lane and -- moves down.
    /// </summary>
    public struct Lane
    {
        public const int UP = 2;
        public const int MIDDLE = 1;
        public const int DOWN = 0;
    }


    //-------------------------- Events -------------------------- //

    public static event Action<int> OnUpdatePosition = delegate { };
    /// <summary>
    /// Each event starts with an empty delegate, so raising it with no subscribers never throws.
    /// OnImmunePlayer carries the Time.time at which immunity ends.
    /// </summary>
    public static event Action<float> OnImmunePlayer = delegate { };
    public static event Action OnPlayerDead = delegate { };
    public static event Action OnLoseShield = delegate { };
    public static event Action OnChangeLane = delegate { };

    // ---------------------Methods-------------------------------//

    void Awake()
    {
        InitValues();
    }



    void Start()
    {
        UpdateLane();
        UpdatePosition();
    }


    /// <summary>
    /// The events are static, so every += here is paired with a -= in OnDisable; a disabled
    /// instance must not keep receiving calls.
    /// </summary>
    void OnEnable()
    {
        PlayerController.OnMoveUp += OnMovedUp;
        PlayerController.OnMoveDown += OnMovedDown;
        GameController.OnContinueGame += OnContinuedGame;
        Shield.OnShieldActive += OnShieldActived;
        GameController.OnSprintEnable += OnSprintEnabled;
        GameController.OnSprintDisable += OnSprintDisable;
        GameController.OnStartGame += OnStartedGame;
        MoveObstacle.OnTriggerPlayer += ObstacleCollision;
    }

    void OnDisable()
    {
        PlayerController.OnMoveUp -= OnMovedUp;
        PlayerController.OnMoveDown -= OnMovedDown;
        GameController.OnContinueGame -= OnContinuedGame;
        Shield.OnShieldActive -= OnShieldActived;
        GameController.OnSprintEnable -= OnSprintEnabled;
        GameController.OnSprintDisable -= OnSprintDisable;
        GameController.OnStartGame -= OnStartedGame;
        MoveObstacle.OnTriggerPlayer -= ObstacleCollision;
    }

    void Update()
    {
        // Columns advance only during play, but Movement always runs so the runner still settles
        // toward its targets.
        if(GameController.instance.inGame)
        {
            UpdatePosition();
        }
        Movement();
    }

    void OnTriggerEnter(Collider other)
    {
        // Touching a collider tagged "Bull" raises death directly, ignoring shield and
        // invincibility.
        if(other.tag == "Bull")
        {
            OnPlayerDead();
        }
    }



    void InitValues()
    {
        initialPosition = transform.position.x;
        currentPosition--;
        // orthographicSize is half the view height; times the aspect ratio and 2 it gives the full
        // view width. Example: size 5 at 1920x1080 gives 17.78 units, or about 1.98 per column.
        screenSegment = (Camera.main.orthographicSize * Screen.width / Screen.height * 2) / SCREENDIVISIONS;
        currentLane = Lane.MIDDLE;
        // Backdates the timer so the first UpdatePosition in Start passes: at Time.time 0 with an
        // interval of 10, lastTimeHit is -11, and -11 + 10 < 0.
        lastTimeHit = Time.time - timeToUpdatePosition - 1;
    }

    void OnStartedGame()
    {
        currentPosition = maxPosition-1;
        // The strict check in UpdatePosition finds equal times within this frame, so the step to
        // maxPosition happens on the first later frame in Update.
        lastTimeHit = Time.time - timeToUpdatePosition;
        UpdatePosition();
    }


    void Movement()
    {
        // Lerp with fraction positionSpeed * deltaTime closes a fixed share of the x gap each
        // frame (5 * 0.02 gives 10%). MoveTowards then caps the whole step at laneSpeed *
        // deltaTime.
        float newX = Mathf.Lerp(transform.position.x, targetPosition, positionSpeed * Time.deltaTime);
        transform.position = Vector3.MoveTowards
                            (transform.position, new Vector3(newX, transform.position.y, targetLane), 
                                laneSpeed * Time.deltaTime);
    }


    void UpdatePosition()
    {
        // Each step resets lastTimeHit, so the runner gains at most one column per interval and
        // stops at maxPosition.
        if (lastTimeHit + timeToUpdatePosition < Time.time)
        {
            if(currentPosition < maxPosition)
            {
                currentPosition++;
                targetPosition = currentPosition * screenSegment + initialPosition;
                lastTimeHit = Time.time;
                // During the Start call, before play begins, the runner is placed without raising
                // OnUpdatePosition.
                if(GameController.instance.inGame)
                {
                    OnUpdatePosition(currentPosition);
                }
            }
        }
        
    }

    void UpdateLane()
    {
        switch (currentLane)
        {
            case Lane.DOWN:
                currentLane = Lane.DOWN;
                targetLane = downLane.position.z;
                break;
            case Lane.MIDDLE:
                currentLane = Lane.MIDDLE;
                targetLane = middleLane.position.z;
                break;
            case Lane.UP:
                currentLane = Lane.UP;
                targetLane = upLane.position.z;
                break;
            // An out-of-range index leaves targetLane unchanged, but OnChangeLane is still raised.
            default:
                break;
        }
        OnChangeLane();
    }

    void OnMovedUp()
    {
        // At the top lane the input is ignored and no lane event is raised.
        if(currentLane < Lane.UP)
        {
            currentLane++;
            UpdateLane();
        }
    }

    void OnMovedDown()
    {
        if(currentLane > Lane.DOWN)
        {
            currentLane--;
            UpdateLane();
        }
    }

    void ObstacleCollision()
    {
        // Hits are ignored for immuneTime seconds after lastTimeHit (with lastTimeHit 12 and
        // immuneTime 1, until t = 13) and while invincible.
        if (lastTimeHit + immuneTime < Time.time && !invincible)
        {
            if(!shieldUp)
            {
                currentPosition--;
                targetPosition = currentPosition * screenSegment + initialPosition;
                lastTimeHit = Time.time;
                OnUpdatePosition(currentPosition);
                OnImmunePlayer(lastTimeHit + immuneTime);
            }
            else
            {
                // A shield absorbs the hit but leaves lastTimeHit unchanged, so no immunity window
                // follows.
                shieldUp = false;
                OnLoseShield();
            }
        }
    }

    void OnContinuedGame()
    {
        currentPosition = startPosition;
        // Setting the timestamp in the future extends immunity to twice immuneTime from now and
        // delays the next forward step.
        lastTimeHit = Time.time + immuneTime;
        OnUpdatePosition(currentPosition);
        targetPosition = currentPosition * screenSegment + initialPosition;
        Movement();
    }

    void OnShieldActived()
    {
        print("SHIELD");
        // Restarts both the immunity window and the forward-step interval.
        lastTimeHit = Time.time;
        shieldUp = true;
    }

    void OnSprintEnabled()
    {
        currentPosition = maxPosition;
        targetPosition = currentPosition * screenSegment + initialPosition;
        OnUpdatePosition(currentPosition);
        // Invincibility blocks obstacle hits until OnSprintDisable.
        invincible = true;
    }

    void OnSprintDisable()
    {
        invincible = false;
    }

    public void setInvincible()
    {
        if (invincible == true)
            invincible = false;
        else
            invincible = true;
    }
}
