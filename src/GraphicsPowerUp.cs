/*
 * Tracks the bone tagged Root at a fixed offset and fades a Spine skeleton in from alpha 0. Any
 * sprint, magnet or whistle disable, or a shield loss, switches it to fading out. It destroys
 * itself at alpha 0, or at once when destroy is set. Each Update steps alpha by starting a
 * one-step coroutine.
 */
using Spine.Unity;
using System.Collections;
using UnityEngine;

public class GraphicsPowerUp : MonoBehaviour
{
    [Header("Graphics")]
    [SerializeField] SkeletonAnimation skeletonAnimation;
    [SerializeField] Vector3 offset;
    [SerializeField] Gradient fadeGradient;
    [SerializeField] float fadeTime = 0.33f;
    [SerializeField] bool destroy;
    bool fadeOut;

    Transform rootBone;

    private void Awake()
    {
        rootBone = GameObject.FindGameObjectWithTag("Root").transform;
        skeletonAnimation = GetComponent<SkeletonAnimation>();
        // Starts fully transparent so FadeLogic fades it in.
        skeletonAnimation.skeleton.A = 0;
    }


    private void OnEnable()
    {
        GameController.OnSprintDisable += OnLostPowerUp;
        GameController.OnMagnetDisable += OnLostPowerUp;
        GameController.OnWhistleDisable += OnLostPowerUp;
        PlayerMovement.OnLoseShield += OnLostPowerUp;
    }
    private void OnDisable()
    {
        GameController.OnSprintDisable -= OnLostPowerUp;
        GameController.OnMagnetDisable -= OnLostPowerUp;
        GameController.OnWhistleDisable -= OnLostPowerUp;
        PlayerMovement.OnLoseShield -= OnLostPowerUp;
    }

    private void Update()
    {
        FadeLogic();
        transform.position = rootBone.position + offset;

    }

    void FadeLogic()
    {
        // Each started coroutine changes alpha by 0.1 right away, so alpha moves 0.1 per frame;
        // from 0 it passes 1 after about ten frames.
        if (fadeOut == false && skeletonAnimation.skeleton.A < 1)
        {
            StartCoroutine("FadeIn");
        }
        if (fadeOut && skeletonAnimation.skeleton.A > 0)
        {
            StartCoroutine("FadeOut");
        }
        // Once fading out, the object is destroyed the frame alpha reaches 0.
        if (fadeOut && skeletonAnimation.skeleton.A <= 0)
        {
            Destroy(this.gameObject);
        }

    }

    IEnumerator FadeIn()
    {
        skeletonAnimation.skeleton.A += 0.1f;
        yield return new WaitUntil(() => skeletonAnimation.skeleton.A < 1); 
    }
    
    IEnumerator FadeOut()
    {
        skeletonAnimation.skeleton.A -= 0.1f;
        yield return new WaitUntil(() => skeletonAnimation.skeleton.A > 0);
    }

    /// <summary>
    /// Every subscribed event lands here, not only the one for this graphic's power-up.
    /// </summary>
    void OnLostPowerUp()
    {
        fadeOut = true;
        if(destroy == true)
        {
            Destroy(this.gameObject);
        }
    }
}
