/*
 * Shows a debug readout on a UI Text. It counts coin pickups and tracks the player position and
 * last swipe through static events it subscribes to while enabled, then rewrites the text every
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugText : MonoBehaviour {

    [Header("Components")]
    public Text debugText;
    private int playerPosition = 1;

    private int coinsCount;
    private int followerCount;

    private float speed = 5;

    private string swipe;

    void OnEnable () {

        Coin.OnCoinTrigger += OnCoinTriggered;
        PlayerMovement.OnUpdatePosition += OnUpdatedPosition;
        SwipeManager.OnSwipeDetected += DetectSwipe;

    }

    private void OnDisable()
    {

        // Removes the same handlers so the static events stop calling this object once it is
        // disabled.
        Coin.OnCoinTrigger -= OnCoinTriggered;
        PlayerMovement.OnUpdatePosition -= OnUpdatedPosition;
        SwipeManager.OnSwipeDetected -= DetectSwipe;
    }

    /// <summary>
    /// Keeps the last recognised direction; swipe stays null, which concatenates as empty text,
    /// until the first swipe arrives.
    /// </summary>
    void DetectSwipe(Swipe swipeDirection, Vector2 swipeVelocity)
    {
        if (swipeDirection == Swipe.Up)
        {
            swipe = "Up";
        }
        if (swipeDirection == Swipe.Down)
        {
            swipe = "Down";
        }
        if (swipeDirection == Swipe.Left)
        {
            swipe = "Left";
        }
        if (swipeDirection == Swipe.Right)
        {
            swipe = "Right";
        }
    }
	
	// Update is called once per frame
	void Update () {
        UpdateText();
    }

    


    void UpdateText()
    {
        // Distance is worked out from time, not measured: with speed 5, 10.4 s gives
        // (int)(10.4*5*2) = 104 m.
        debugText.text = " Coins: " + coinsCount + "\n Followers: " + followerCount + "\n PlayerPosition: " + playerPosition + "\n TimePlayed: " + (int)Time.time + "s Distance: " + (int)(Time.time * speed * 2) + "m" + "\n Swipe: " + swipe;
    }

    void OnCoinTriggered()
    {
        coinsCount++;
    }
    void GetFollower(Transform _target, Collider other)
    {
        followerCount++;
    }

    void OnUpdatedPosition(int _playerPosition)
    {
        playerPosition = _playerPosition;
    }
}
