/*
 * Reads the pointer through Input and raises OnSwipeDetected when a press is dragged at least
 * minSwipeLength pixels, with the nearest of the eight directions and the drag's speed in pixels
 * per second.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public enum Swipe
{
    None,
    Up,
    Down,
    Left,
    Right,
    UpLeft,
    UpRight,
    DownLeft,
    DownRight
}

public class SwipeManager : MonoBehaviour
{
    public static event Action<Swipe, Vector2> OnSwipeDetected = delegate { };

    public float minSwipeLength = 100f;

    private static readonly Dictionary<Swipe, Vector2> directions = new Dictionary<Swipe, Vector2>
    {
        { Swipe.Up, CardinalDirection.Up },
        { Swipe.Down, CardinalDirection.Down },
        { Swipe.Left, CardinalDirection.Left },
        { Swipe.Right, CardinalDirection.Right },
        { Swipe.UpLeft, CardinalDirection.UpLeft },
        { Swipe.UpRight, CardinalDirection.UpRight },
        { Swipe.DownLeft, CardinalDirection.DownLeft },
        { Swipe.DownRight, CardinalDirection.DownRight }
    };

    private Vector2 startPosition;
    private float startTime;
    private bool swiping;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            startPosition = Input.mousePosition;
            startTime = Time.time;
            swiping = true;
        }
        else if (swiping && (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0)))
        {
            Vector2 drag = (Vector2)Input.mousePosition - startPosition;
            if (drag.magnitude >= minSwipeLength)
            {
                // One swipe per press: the rest of the drag is ignored until the next press.
                swiping = false;
                OnSwipeDetected(GetDirection(drag), drag / Mathf.Max(Time.time - startTime, Time.deltaTime));
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            swiping = false;
        }
    }

    private Swipe GetDirection(Vector2 drag)
    {
        Swipe nearest = Swipe.None;
        float bestDot = float.MinValue;
        foreach (KeyValuePair<Swipe, Vector2> direction in directions)
        {
            float dot = Vector2.Dot(drag.normalized, direction.Value.normalized);
            if (dot > bestDot)
            {
                bestDot = dot;
                nearest = direction.Key;
            }
        }
        return nearest;
    }
}
