/*
 * Moves a pooled runner. It drifts left at waitSpeed until FollowersPositions reports that it
 * touched a target, then chases that target at a random offset. Game events stop it when it is
 * knocked, reverse it when the game ends and enlarge its collider while the whistle is active.
 * OnDisable and OnObjectReuse reset its state for reuse from the pool.
 */
using UnityEngine;

public class Runner : PoolObject
{

    [SerializeField] Vector2 offsetXRange;
    [SerializeField] Vector2 offsetZRange;
    float currentSpeed;
    [HideInInspector] public bool chasePlayer;
    float offsetX, offsetZ;
    [SerializeField] Transform target, bulls;

    [Header("Sounds")]
    [SerializeField] AudioClip followSound;

    [Header("Movement")]
    [SerializeField] float waitSpeed = 3f;
    [SerializeField] float chaseSpeed = 4f;

    void Awake()
    {
        currentSpeed = waitSpeed;
    }

    void Start()
    {
        bulls = GameController.instance.bulls; ;
    }

    void OnEnable()
    {
        FollowersPositions.OnFollowerCollide += OnTriggered;
        RunnerKnocked.OnRunnerKnock += OnRunnerKnocked;
        GameController.OnFinishGame += OnPlayerDie;
        GameController.OnWhistleEnable += OnWhistleEnabled;
        GameController.OnWhistleDisable += OnWhistleDisabled;
    }

    void OnDisable()
    {
        FollowersPositions.OnFollowerCollide -= OnTriggered;
        RunnerKnocked.OnRunnerKnock -= OnRunnerKnocked;
        GameController.OnFinishGame -= OnPlayerDie;
        GameController.OnWhistleEnable -= OnWhistleEnabled;
        GameController.OnWhistleDisable -= OnWhistleDisabled;

        // These resets matter because the object has just unsubscribed and will not receive a
        // whistle-off event while disabled.
        chasePlayer = false;
        gameObject.GetComponent<CapsuleCollider>().height = 2;
    }

    void Update()
    {
        MoveRunner();
    }

    void OnTriggered(Transform target, Transform other)
    {
        // Every runner receives this event, and only the one that collided reacts.
        if(transform == other)
        {
            GuiManager.instance.PlaySfxTrack(followSound);
            this.target = target;
            chasePlayer = true;
            currentSpeed = chaseSpeed;

            // offsetLimit is raised to at least bulls.position.x, and its value depends on how
            // many follower slots remain free. offsetX is then drawn between offsetXRange.x and
            // that limit and capped at offsetXRange.x, so it never exceeds offsetXRange.x.
            float offsetLimit;
            if(target.GetComponent<FollowersPositions>().aliveFollowers.Count != target.GetComponent<FollowersPositions>().maxFollowers)
            {
                offsetLimit = bulls.position.x / ((target.GetComponent<FollowersPositions>().maxFollowers - target.GetComponent<FollowersPositions>().aliveFollowers.Count) / 2);
            }
            else
            {
                offsetLimit = bulls.position.x;
            }

            if (offsetLimit < bulls.position.x)
            {
                offsetLimit = bulls.position.x;
            }

            offsetX = Random.Range(offsetXRange.x, offsetLimit);
            offsetZ = Random.Range(offsetZRange.x, offsetZRange.y);

            if (offsetX > offsetXRange.x)
            {
                offsetX = offsetXRange.x;
            }
        }
    }

    void MoveRunner()
    {
        if(chasePlayer)
        {
            // The runner keeps its own y, so only x and z follow the target.
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(target.position.x + offsetX, transform.position.y, target.position.z + offsetZ), currentSpeed * Time.deltaTime);
        }
        else
        {
            // Translate works in local space, and a negative speed set by OnPlayerDie turns this
            // into rightward motion.
            transform.Translate(Vector3.left * currentSpeed * Time.deltaTime);
        }
    }

    void OnRunnerKnocked(Transform runner)
    {
        if(GetComponent<Transform>() == runner)
        {
            currentSpeed = 0;
        }
    }

    public override void OnObjectReuse()
    {
        currentSpeed = waitSpeed;
        target = null;
        chasePlayer = false;
        offsetX = 0;
        offsetZ = 0;
    }

    void OnPlayerDie()
    {
        // A negative speed makes MoveTowards back away from the target and makes Translate move
        // right, so runners fall back when the game ends.
        currentSpeed = -chaseSpeed;
    }

    void OnWhistleEnabled()
    {
        // A taller capsule overlaps triggers over a larger span while the whistle is active.
        gameObject.GetComponent<CapsuleCollider>().height = 11;
    }

    void OnWhistleDisabled()
    {
        gameObject.GetComponent<CapsuleCollider>().height = 2;
    }
}
