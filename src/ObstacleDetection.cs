/*
 * Makes a character hop over obstacles. Each frame it probes a sphere on the obstacle layer and
 * starts the Spine jump animation when an obstacle lies ahead. The animation's named events then
 * set the Rigidbody velocity for the rise, the glide, the fall and the landing.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using Event = Spine.Event;

public class ObstacleDetection : MonoBehaviour
{
    [Header("Detection")]
    [SerializeField] float radius;
    [SerializeField] LayerMask obstacleLayer;

    [Header("Jump")]
    [SerializeField] float initialVelocity;
    [SerializeField] float horizontalVelocity;
    Rigidbody body;
    bool isJumping;

    [Header("Animation")]
    [SerializeField] SkeletonAnimation skeletonAnimation;
    const float frames = 30;
    [SpineAnimation("", "skeletonAnimation")][SerializeField] string runName = "run";
    [SpineAnimation("", "skeletonAnimation")][SerializeField] string jumpName = "jump";
    [SerializeField] float startFrame = 7;

    private void Start()
    {
        body = GetComponent<Rigidbody>();
        skeletonAnimation = GetComponentInChildren<SkeletonAnimation>();
        skeletonAnimation.AnimationState.Event += HandleEvent;
    }

    private void OnDestroy()
    {
    }

    private void Update()
    {
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, radius, obstacleLayer);
        if (hitColliders.Length > 0)
        {
            // Only the first overlap is examined, and it triggers a jump only when it lies ahead
            // on x.
            if (hitColliders[0].transform.position.x > gameObject.transform.position.x)
            {
                Jump();
            }
        }
    }

    void Jump()
    {
        // isJumping blocks a restart while the obstacle stays in range over several frames.
        if (!isJumping)
        {
            isJumping = true;
            // Starting the track at startFrame / frames seconds skips its opening frames; for
            // example, 7 / 30 is about 0.23 s.
            skeletonAnimation.state.SetAnimation(0, jumpName, false).TrackTime = startFrame / frames;
        }
    }

    void HandleEvent(TrackEntry trackEntry , Event e)
    {
        if (e.Data.Name == "inicio_up")
        {
            body.velocity = new Vector3(horizontalVelocity * 2, initialVelocity, 0f);
        }
        if (e.Data.Name == "fin_up")
        {
            body.velocity = new Vector3(horizontalVelocity, 0f, 0f);
        }
        if (e.Data.Name == "inicio_down")
        {
            // Fall speed scales with height so the drop takes about 0.1 s; from y = 1.5 the body
            // falls at 15 units/s.
            var y = Mathf.Abs(transform.position.y) / .1f;
            body.velocity = new Vector3(horizontalVelocity * 2, -y, 0f);
        }
        if (e.Data.Name == "fin_down")
        {
            isJumping = false;
            body.velocity = Vector3.zero;
        }
        if (e.Data.Name == "fin")
        {
            // Snapping y to 0 removes any height left over from the velocity phases before the run
            // loop resumes.
            transform.position = new Vector3(transform.position.x, 0f, transform.position.z);
            isJumping = false;
            skeletonAnimation.state.SetAnimation(0, runName, true);
        }
    }
}
