/*
 * Throws a runner backward along an arc when a Bull-tagged collider hits it. It raises
 * OnRunnerKnock at once, waits WAITKNOCKEDTIME, and then flies and spins in Update until it
 * reaches its target. On arrival it re-enables obstacle detection and deactivates itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class RunnerKnocked : PoolObject
{
    const float WAITKNOCKEDTIME = .2f;

    [Header("Knocked")]
    public float speed = 10f;
    public float arcHeight = 1.0f;
    public int OFFSET = 20;
    public float rotationSpeed = 10.0f;


    public static event System.Action<Transform> OnRunnerKnock = delegate { };

    Vector3 target;
    Vector3 startPos;
    public bool knocked;

    [Header("Animation")]
    public SkeletonAnimation skeletonAnimation;

    void Awake()
    {
        skeletonAnimation = GetComponentInChildren<SkeletonAnimation>();
    }

    void Update()
    {
        if (knocked)
        {
            // Compute the next position, with arc added in
            float x0 = startPos.x;
            float x1 = target.x;
            float dist = x1 - x0;
            float nextX = Mathf.MoveTowards(transform.position.x, x1, speed * Time.deltaTime);
            // baseY interpolates height by progress along x. The arc term is zero at both ends and
            // equals arcHeight halfway: with x0 = 0 and x1 = -20, nextX = -10 gives (-10)(10) /
            // (-0.25 * 400) = 1.
            float baseY = Mathf.Lerp(startPos.y, target.y, (nextX - x0) / dist);
            float arc = arcHeight * (nextX - x0) * (nextX - x1) / (-0.25f * dist * dist);
            Vector3 nextPos = new Vector3(nextX, baseY + arc, transform.position.z);

            // Move to the next position
            transform.position = nextPos;


            transform.Rotate(new Vector3 (0,0, transform.position.z-1), rotationSpeed * Time.deltaTime, Space.World);

            // Do something when we reach the target
            if (transform.position == target)
            {
                // Arrived
                knocked = false;
                target = Vector3.zero;
                startPos = Vector3.zero;
                // This restores the ObstacleDetection that OnTriggerEnter switched off, before the
                // object is deactivated.
                GetComponent<ObstacleDetection>().enabled = true;
                gameObject.SetActive(false);
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Bull")
        {
            startPos = transform.position;
            target = new Vector3(transform.position.x - OFFSET, transform.position.y, transform.position.z);
            OnRunnerKnock(transform);
            StartCoroutine(WaitKnocked(other));
            GetComponent<ObstacleDetection>().enabled = false;
        }
    }

    IEnumerator WaitKnocked(Collider other)
    {
        // A realtime wait, so the delay ignores Time.timeScale.
        yield return new WaitForSecondsRealtime(WAITKNOCKEDTIME);
        knocked = true;
    }
}
