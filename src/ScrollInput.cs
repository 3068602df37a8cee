/*
 * Polls the lane scrollbar every frame and raises one of three static events for the zone its
 * value lies in, so listeners hear the current zone on every frame, not only when it changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollInput : MonoBehaviour
{
    public delegate void OnScrollUp();
    public delegate void OnScrollMiddle();
    public delegate void OnScrollDown();

    public static event OnScrollUp OnScrolledUp;
    public static event OnScrollMiddle OnScrolledMiddle;
    public static event OnScrollDown OnScrolledDown;

    public struct ScrollPosition
    {
        public static float DOWN = 0.33f;
        public static float UP = 0.66f;
    }

    [Header("Components")]
    public Scrollbar laneScroll;

    private void Update()
    {
        ScrollEvents();
    }

    /// <summary>
    /// The three ranges do not overlap and together cover every value, so exactly one check passes
    /// each frame; for example, 0.5 is middle and 0.33 is down.
    /// </summary>
    private void ScrollEvents()
    {
        if (IsUpScroll())
        {
            // These events have no default handler, so they stay null until something subscribes.
            if (OnScrolledUp != null)
            {
                OnScrolledUp();
            }
        }

        if (IsMiddleScroll())
        {
            if (OnScrolledMiddle != null)
            {
                OnScrolledMiddle();
            }
        }

        if (IsDownScroll())
        {
            if (OnScrolledDown != null)
            {
                OnScrolledDown();
            }
        }        
    }

    private bool IsUpScroll()  => laneScroll.value >= ScrollPosition.UP;

    private bool IsMiddleScroll() => laneScroll.value > ScrollPosition.DOWN && laneScroll.value < ScrollPosition.UP;

    private bool IsDownScroll() => laneScroll.value <= ScrollPosition.DOWN;
}
