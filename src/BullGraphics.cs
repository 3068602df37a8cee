/*
 * When a collider tagged Player or Follower enters this object's trigger, this plays the knock
 * sound through GuiManager and plays the knock animation once on Spine track 2.
 */
using Spine.Unity;
using UnityEngine;

public class BullGraphics : MonoBehaviour
{
    private const int knockTrack = 2;

    [Header("Graphics")]
    [SerializeField]
    private SkeletonAnimation skeletonAnimation;

    [Header("Sounds")]
    [SerializeField]
    private AudioClip knockSound;

    [Header("Animation")]
    [SerializeField, SpineAnimation(dataField: "skeletonAnimation")]
    private string knockName = "Knock";

    private void Awake()
    {
        // Replaces any inspector value with the first SkeletonAnimation found on this object or
        // its children.
        skeletonAnimation = GetComponentInChildren<SkeletonAnimation>();
    }

    private void OnTriggerEnter(Collider other) 
    {
        if(other.tag == "Player" || other.tag == "Follower")
        {
            GuiManager.instance.PlaySfxTrack(knockSound);
            skeletonAnimation.AnimationState.SetAnimation(knockTrack, knockName , false);
        }    
    }
}
