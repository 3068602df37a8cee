/*
 * Plays the player's Spine run and jump animations and turns named animation events into static
 * events that time the jump's physics phases. A jump request starts the jump animation part-way
 * in, and its events announce the start, the top, the descent (carrying downTime), the landing and
 * the finish; a run request loops the run animation. While an immunity deadline set by the
 * movement component is still in the future, the skeleton colour flickers along a gradient.
 */
using System;
using UnityEngine;
using Spine.Unity;
using Spine;

public class PlayerGraphics : MonoBehaviour
{
    [Header("Graphics")]
    [SerializeField]
    private SkeletonAnimation skeletonAnimation;
    [Header("Animation")]
    [SpineAnimation(dataField = "skeletonAnimation")]
    [SerializeField]
    private string runName = "run";
    [SpineAnimation(dataField = "skeletonAnimation")]
    [SerializeField]
    private string jumpName = "jump";
    [SerializeField]
    private float startTime = 0.2667f;
    private const float delayTime = 0.0334f;
    [SerializeField]
    private float downTime = 0.1f;
    [Header("Jump")]
    [SerializeField]
    public float jumpCooldown;
    [Header("Fade")]
    [SerializeField]
    private float fadeTime = 0.33f;
    [SerializeField]
    private Gradient fadeGradient;
    private float immuneTime;

    public static event Action OnStartJumpAnimation = delegate { };
    public static event Action OnUpJumpAnimation = delegate { };
    public static event Action<float> OnDownJumpAnimation = delegate { };
    public static event Action OnGroundJumpAnimation = delegate { };
    public static event Action OnFinishJumpAnimation = delegate { };

    void Awake()
    {
        skeletonAnimation = GetComponent<SkeletonAnimation>();
    }

    void OnEnable()
    {
        skeletonAnimation.AnimationState.Event += HandleEvent;
        PlayerJump.OnPlayerJump += OnPlayerJumped;
        PlayerJump.OnPlayerRun += OnPlayerRan;
        PlayerMovement.OnImmunePlayer += OnImmunedPlayer;
    }

    void OnDisable()
    {
        PlayerJump.OnPlayerJump -= OnPlayerJumped;
        PlayerJump.OnPlayerRun -= OnPlayerRan;
        PlayerMovement.OnImmunePlayer -= OnImmunedPlayer;
        skeletonAnimation.AnimationState.Event -= HandleEvent;
    }

    void Update()
    {
        // immuneTime holds an absolute Time.time deadline. The flicker is skipped while the parent
        // PlayerMovement is invincible, and every other frame resets the colour to white.
        if (immuneTime > Time.time && !gameObject.GetComponentInParent<PlayerMovement>().invincible)
        {
            // PingPong(Time.time / fadeTime, 1) goes from 0 to 1 and back, so with fadeTime 0.33
            // each sweep across the gradient takes 0.33 seconds.
            skeletonAnimation.skeleton.SetColor(fadeGradient.Evaluate(Mathf.PingPong(Time.time / fadeTime, 1)));
        }
        else
        {
            skeletonAnimation.skeleton.SetColor(Color.white);
        }
    }

    void OnPlayerRan()
    {
        skeletonAnimation.state.SetAnimation(0, runName, true);
    }

    void OnPlayerJumped()
    {
        // The non-looping jump starts at startTime minus delayTime, which with the defaults is
        // 0.2667 - 0.0334 = 0.2333 seconds into the clip.
        skeletonAnimation.state.SetAnimation(0, jumpName, false).TrackTime = startTime - delayTime;
    }

    void OnImmunedPlayer(float immuneTime)
    {
        this.immuneTime = immuneTime;
    }

    void HandleEvent(TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == "inicio_up")
        {
            OnStartJumpAnimation();
        }

        if (e.Data.Name == "fin_up")
        {
            OnUpJumpAnimation();
        }

        if (e.Data.Name == "inicio_down")
        {
            OnDownJumpAnimation(downTime);
        }

        if (e.Data.Name == "fin_down")
        {
            OnGroundJumpAnimation();
        }

        if (e.Data.Name == "fin")
        {
            OnFinishJumpAnimation();
        }
    }

}
