/*
 * Turns left-half swipes, lane slider zones and jump presses into move-up, move-down and jump
 * events. Handlers are attached only while enabled, and lastScroll remembers the slider's last
 * lane so that its per-frame reports raise a move only when the lane changes.
 */
using System;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// DOWN has no initializer, so it is 0; lanes run from 0 at the bottom to 2 at the top.
    /// </summary>
    public struct Lane { public static int DOWN, UP = 2, MIDDLE = 1; }

    /// <summary>
    /// The empty default delegates let these events be invoked without a null check.
    /// </summary>
    public static event Action OnMoveUp = delegate { };
    public static event Action OnMoveDown = delegate { };
    public static event Action OnJumpClick = delegate { };

    public int lastScroll;

    private void Awake()
    {
        lastScroll = Lane.MIDDLE;
    }

    private void OnEnable()
    {
        SwipeManager.OnSwipeDetected += DetectSwipe;
        ScrollInput.OnScrolledUp += ScrollUp;
        ScrollInput.OnScrolledMiddle += ScrollMiddle;
        ScrollInput.OnScrolledDown += ScrollDown;
        TouchController.OnJumpPress += OnJumpPressed;
    }

    private void OnDisable()
    {
        SwipeManager.OnSwipeDetected -= DetectSwipe;
        ScrollInput.OnScrolledUp -= ScrollUp;
        ScrollInput.OnScrolledMiddle -= ScrollMiddle;
        ScrollInput.OnScrolledDown -= ScrollDown;
        TouchController.OnJumpPress -= OnJumpPressed;
    }

    private void DetectSwipe(Swipe swipeDirection, Vector2 swipeVelocity)
    {
        if (swipeDirection == Swipe.Up)
        {
            // The pointer position is read when the event arrives; on a 1080-pixel-wide screen, x
            // must be at most 540.
            if (Input.mousePosition.x <= Screen.width / 2)
            {
                OnMoveUp();
            }
        }

        if (swipeDirection == Swipe.Down)
        {
            if (Input.mousePosition.x <= Screen.width / 2)
            {
                OnMoveDown();
            }
        }
    }

    private void ScrollUp()
    {
        if (this.lastScroll != Lane.UP)
        {
            OnMoveUp();
            this.lastScroll = Lane.UP;
        }
    }
    /// <summary>
    /// From UP (2) this raises a move down, and from DOWN (0) a move up; either way lastScroll
    /// becomes MIDDLE.
    /// </summary>
    private void ScrollMiddle()
    {
        if (this.lastScroll != Lane.MIDDLE)
        {
            if (this.lastScroll == Lane.UP)
            {
                OnMoveDown();
                this.lastScroll = Lane.MIDDLE;
            }
            else if (this.lastScroll == Lane.DOWN)
            {
                OnMoveUp();
                this.lastScroll = Lane.MIDDLE;
            }        
        }
    }
    private void ScrollDown()
    {
        if (this.lastScroll != Lane.DOWN)
        {
            OnMoveDown();
            this.lastScroll = Lane.DOWN;
        }
    }
    private void OnJumpPressed() => OnJumpClick();
}
