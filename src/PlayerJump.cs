/*
 * Moves the player through a jump whose phases are timed by PlayerGraphics animation events. A
 * jump click starts the animation, each event sets the rigidbody velocity for its phase, and the
 * finish event snaps the player to y 0 and returns to running. Each frame it also probes a sphere
 * around the player for objects on layerMask and raises box jump, avoid or collide events from
 * what it finds.
 */
using System;
using System.Collections;
using UnityEngine;

public class PlayerJump : MonoBehaviour
{
    [Header("Jump")]
    [SerializeField]
    private float verticalVelocity;
    [SerializeField]
    private float horizontalVelocity;
    [SerializeField]
    private float radius;
    [SerializeField]
    private LayerMask layerMask;
    private Rigidbody body;
    public bool isJumping;
    [SerializeField]
    private AudioClip jumpSound;
    private bool boxAvoid;
    public bool boxDetected;
    private float nextTimeJump;

    public static event Action OnPlayerJump = delegate { };
    public static event Action OnPlayerRun = delegate { };
    public static event Action OnBoxJump = delegate { };
    public static event Action OnBoxAvoid = delegate { };
    public static event Action OnBoxCollide = delegate { };

    void Awake()
    {
        body = GetComponent<Rigidbody>();
        // One second after Awake, in scaled time, isJumping is cleared, so a value left over from
        // the inspector or startup doesn't block jumping.
        StartCoroutine(ResetJump());

    }

    void OnEnable()
    {
        PlayerController.OnJumpClick += OnJumpedClick;
        PlayerGraphics.OnStartJumpAnimation += OnStartJumpedAnimation;
        PlayerGraphics.OnUpJumpAnimation += OnUpJumpedAnimation;
        PlayerGraphics.OnDownJumpAnimation += OnDownJumpedAnimation;
        PlayerGraphics.OnGroundJumpAnimation += OnGroundJumpedAnimation;
        PlayerGraphics.OnFinishJumpAnimation += OnFinishJumpedAnimation;
    }

    void OnDisable()
    {
        PlayerController.OnJumpClick -= OnJumpedClick;
        PlayerGraphics.OnStartJumpAnimation -= OnStartJumpedAnimation;
        PlayerGraphics.OnUpJumpAnimation -= OnUpJumpedAnimation;
        PlayerGraphics.OnDownJumpAnimation -= OnDownJumpedAnimation;
        PlayerGraphics.OnGroundJumpAnimation -= OnGroundJumpedAnimation;
        PlayerGraphics.OnFinishJumpAnimation -= OnFinishJumpedAnimation;
    }

    void Update()
    {
        Collider[] aux = Physics.OverlapSphere(transform.position, radius, layerMask);
        if (aux.Length != 0)
        {
            // Only the first overlap is checked, and only once its x is lower than the player's.
            // boxDetected then latches, so each box raises one event until the sphere is empty
            // again.
            if (aux[0].transform.position.x < transform.position.x && !boxDetected)
            {
                if (isJumping)
                {
                    OnBoxJump();
                    boxAvoid = true;
                }
                else
                {
                    OnBoxAvoid();
                    boxAvoid = true;
                }
                boxDetected = true;
            }
        }
        else
        {
            boxAvoid = false;
            boxDetected = false;
        }

    }

    void OnTriggerEnter(Collider other)
    {
        // A collision counts only after the probe has detected a box, and both flags are cleared
        // together once nothing overlaps.
        if(boxAvoid && boxDetected && other.tag == "Obstacle")
        {
            print("Colision");
            OnBoxCollide();
        }
    }

    void OnJumpedClick()
    {
        // The cooldown comes from the child PlayerGraphics and is measured from the click,
        // independently of the animation's length.
        if (!isJumping && Time.time >= nextTimeJump)
        {
            GuiManager.instance.PlaySfxTrack(jumpSound);
            isJumping = true;
            nextTimeJump = Time.time + GetComponentInChildren<PlayerGraphics>().jumpCooldown;
            OnPlayerJump();
        }
    }

    void OnStartJumpedAnimation()
    {
        body.velocity = new Vector3(horizontalVelocity * 2, verticalVelocity, 0);
    }

    void OnUpJumpedAnimation()
    {
        body.velocity = new Vector3(horizontalVelocity, 0, 0);
    }

    void OnDownJumpedAnimation(float downTime)
    {
        // Descent speed is chosen to cover the current height in downTime: at y 1.5 with downTime
        // 0.1, the vertical velocity is -15.
        float auxVelocity = Mathf.Abs(transform.position.y) / downTime;
        body.velocity = new Vector3(horizontalVelocity * 2, -auxVelocity, 0);
    }

    void OnGroundJumpedAnimation()
    {
        body.velocity = Vector3.zero;
    }

    void OnFinishJumpedAnimation()
    {
        body.velocity = Vector3.zero;
        // Snapping y to 0 removes any drift left by the velocity-driven descent before isJumping
        // is cleared.
        transform.position = new Vector3(transform.position.x, 0, transform.position.z);
        isJumping = false;
        OnPlayerRun();
    }

    IEnumerator ResetJump()
    {
        yield return new WaitForSeconds(1f);
        isJumping = false;
    }

}
