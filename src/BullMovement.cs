/*
 * Keeps the bull chasing the runner along the x axis. It listens for the runner's lane updates,
 * turns the lane into a target x measured in screen segments from its own starting x, and eases
 * toward that target each frame. When the runner dies, it switches to the game-over speed and aims
 * far to the right. When the game continues, it returns to the normal speed.
 */
using UnityEngine;

public class BullMovement : MonoBehaviour
{
    [SerializeField] float speed;
    [SerializeField] float currentSpeed;
    [SerializeField] float gameOverSpeed;
    [SerializeField] int playerPosition;
    int lastPlayerPosition;
    [SerializeField] float initialPosition;
    [SerializeField] float screenSegment;
    [SerializeField] float targetPosition;
    [SerializeField] AudioClip bullSound;
    static int SCREENDIVISIONS = 9;

    private void Awake()
    {
        initialPosition = transform.position.x;
        // Visible world width (orthographic size times aspect ratio times two) split into nine
        // segments; e.g. size 5 on a 1920x1080 screen gives about 17.78 / 9 ≈ 1.98 units per
        // segment.
        screenSegment = Camera.main.orthographicSize * Screen.width / Screen.height * 2 / SCREENDIVISIONS;
        currentSpeed = speed;

    }
    private void OnEnable()
    {
        PlayerMovement.OnUpdatePosition += OnUpdatedPosition;
        PlayerMovement.OnPlayerDead += OnPlayerDie;

        GameController.OnContinueGame +=OnContinuedGame; 

    }
    private void OnDisable()
    {
        PlayerMovement.OnUpdatePosition -= OnUpdatedPosition;
        PlayerMovement.OnPlayerDead -= OnPlayerDie;
        GameController.OnContinueGame -=OnContinuedGame; 
    }


    void Update()
    {
        Movement();
    }

    void OnPlayerDie()
    {
        // With position -10, Movement aims at (3 + 10) = 13 segments right of the starting x.
        playerPosition = -10;
        currentSpeed = gameOverSpeed;
    }

    void OnContinuedGame()
    {
        currentSpeed = speed;
    }

    void OnUpdatedPosition(int playerPosition)
    {
        lastPlayerPosition = this.playerPosition;
        // Only positive positions are stored, so a zero or negative update keeps the old target,
        // while the sound check below still compares with the raw argument.
        if (playerPosition >0)
        {
           this.playerPosition = playerPosition;
        }
        if (lastPlayerPosition > playerPosition)
        {
            GuiManager.instance.PlaySfxTrack(bullSound);
        }

    }
    void Movement()
    {
        // Lane 3 maps to the starting x and each lower lane moves one segment right; e.g. lane 1
        // gives initialPosition + 2 * screenSegment.
        targetPosition = (3 - playerPosition) * screenSegment + initialPosition;

        float x = Mathf.Lerp(transform.position.x, targetPosition, currentSpeed * Time.deltaTime);

        // Lerp gives the smooth approach and MoveTowards then caps the frame's step at
        // currentSpeed * deltaTime.
        transform.position = Vector3.MoveTowards(transform.position, new Vector3(x, transform.position.y, transform.position.z), currentSpeed* Time.deltaTime);
    }
 
}
