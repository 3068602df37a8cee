/*
 * Runs a first-play tutorial that freezes the game until the player swipes, then freezes it again
 * at the first obstacle within radius until they tap to jump. After a real-time delay it hides the
 * pause button and starts. Input events from PlayerController count only while the game is frozen.
 * When both steps are done it shows the power-up panel, restores the pause button, resumes time,
 * deactivates itself and saves tutorialDone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    [Header("Detection")]
    [SerializeField]
    private float radius;
    [SerializeField]
    private LayerMask obstacleLayer;

    [Header("Prefabs")]
    [SerializeField]
    private GameObject swipe;
    [SerializeField]
    private GameObject touch, powerUpPanel, pauseButton;

    [Header("Tutorial")]
    [SerializeField]
    private float waitTime;

    private bool tutorialEnable, swipeDetected, touchDetected;

    private Transform player;

    private void Awake()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        // Keeps the power-up panel hidden until the tutorial has finished.
        powerUpPanel.SetActive(false);
    }

    private void OnEnable()
    {
        PlayerController.OnJumpClick += OnJumpClicked;
        PlayerController.OnMoveDown += OnSwipeWasDetected;
        PlayerController.OnMoveUp += OnSwipeWasDetected;

        StartCoroutine("WaitToStartTutorial");
    }

    private void OnDisable()
    {
        PlayerController.OnJumpClick -= OnJumpClicked;
        PlayerController.OnMoveDown -= OnSwipeWasDetected;
        PlayerController.OnMoveUp -= OnSwipeWasDetected;
    }

    private void Update()
    {
        if (tutorialEnable)
        {
            // The time scale is reset every frame and frozen again below, so the last assignment
            // in this Update decides whether the game runs.
            Time.timeScale = 1f;

            Collider[] hits = Physics.OverlapSphere(player.position, radius, obstacleLayer);
            
            if (!swipeDetected)
            {
                Time.timeScale = 0f;
                swipe.SetActive(true);
                touch.SetActive(false);
            }
            else
            {
                swipe.SetActive(false);
                
            }

            if (swipeDetected && !touchDetected && hits.Length != 0)
            {
                Time.timeScale = 0f;
                swipe.SetActive(false);
                touch.SetActive(true);
            }

            if (swipeDetected && touchDetected)
            {
                GuiManager.instance.ShowPanel(powerUpPanel);
                pauseButton.SetActive(true);
                tutorialEnable = false;
            }
        }
        else
        {
            swipe.SetActive(false);
            touch.SetActive(false);

            // Reached on the frame after completion, once tutorialEnable has been cleared above.
            if (!tutorialEnable && swipeDetected && touchDetected)
            {
                Time.timeScale = 1f;
                gameObject.SetActive(false);
                this.enabled = false;
                PlayerDataLogic.instance.playerData.tutorialDone = true;
                PlayerDataLogic.instance.SaveData();
            }
        }
    }

    private void OnSwipeWasDetected()
    {
        // A swipe made while the game runs does not count; only a swipe during the freeze does.
        if (tutorialEnable && Time.timeScale == 0f)
        {
            swipeDetected = true;
        }
    }

    private void OnJumpClicked()
    {
        if (tutorialEnable && swipeDetected && Time.timeScale == 0f)
        {
            touchDetected = true;
        }
    }

    private IEnumerator WaitToStartTutorial()
    {
        // A real-time wait still finishes even if the time scale is zero.
        yield return new WaitForSecondsRealtime(waitTime);
        pauseButton.SetActive(false);
        tutorialEnable = true;
    }
}
