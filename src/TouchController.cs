/*
 * JumpButton raises the static OnJumpPress event; its empty default delegate means firing needs no
 * null check.
 */
using System;
using UnityEngine;

public class TouchController : MonoBehaviour
{
    public static event Action OnJumpPress = delegate { };

    public void JumpButton() => OnJumpPress();
}
