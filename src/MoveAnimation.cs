/*
 * Moves a pooled Spine effect left at the current game speed and hides it shortly after it
 * appears. Reuse re-enables the skeleton and plays its animation once; half a second later the
 * object deactivates itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class MoveAnimation : PoolObject
{
    [Header ("Graphics")]
    [SerializeField] SkeletonAnimation skeletonAnimation;
    
    float speed = 0;

    [SerializeField] string animationName = "animation";
    float disableTime = .5f;

    void Awake()
    {
        skeletonAnimation = GetComponent<SkeletonAnimation>();
    }

    void Update()
    {
        // A new wait starts each frame; the first to end deactivates the object, which also stops
        // the rest.
        StartCoroutine("WaitToDisable");
        speed = GameController.instance.currentGameSpeed;
        transform.Translate(Vector3.left * speed * Time.deltaTime);
    }

    public override void OnObjectReuse()
    {
        skeletonAnimation.enabled = true;
        skeletonAnimation.state.SetAnimation(0, animationName, false);
    }

    IEnumerator WaitToDisable()
    {
        yield return new WaitForSeconds(disableTime);
        skeletonAnimation.state.SetAnimation(0, animationName, false);
        skeletonAnimation.enabled = false;
        gameObject.SetActive(false);
    }
}
