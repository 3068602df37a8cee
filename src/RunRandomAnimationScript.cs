/*
 * Starts the Spine animation on track 0 at a random time between 0 and 10 seconds, so copies
 * placed together play out of step.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class RunRandomAnimationScript : MonoBehaviour
{
    void Start()
    {
        SkeletonAnimation skeletonAnimation = GetComponent<SkeletonAnimation>();
        if (skeletonAnimation == null) return;

        TrackEntry trackEntry = skeletonAnimation.state.GetCurrent(0);

        trackEntry.TrackTime = UnityEngine.Random.Range(0f, 10f);
    }

    void Update()
    {
    }
}
