/*
 * Scrolls left at the current game speed and expires after 15 seconds, like the other pickups. On
 * contact with the Player tag it shows the power-up slider and parents the sprint visual to the
 * player. It then sends its configured distance and speed to listeners, plays a sound and spawns a
 * brief effect.
 */
using System;
using UnityEngine;

public class Sprint : MonoBehaviour {
    
    [Header("Sprint")]
    [SerializeField] private float sprintDistance;
    [SerializeField] private float sprintSpeed;
    [SerializeField] private GameObject sprint;
    [SerializeField] private AudioClip powerUpSound;
    [SerializeField] private GameObject powerUpEffect;

    /// <summary>
    /// Listeners receive sprintDistance first and sprintSpeed second.
    /// </summary>
    public static event Action<float, float> OnSprintActive = delegate { };

    private float speed;

    void Awake() {
        Destroy(gameObject, 15f);
    }

    void Update() {
        speed = GameController.instance.currentGameSpeed;
        transform.Translate(Vector3.left * speed * Time.deltaTime);
    }

    private void OnTriggerEnter(Collider other) {
        if (other.tag == "Player") {
            InitSprint(other.transform);
            Destroy(gameObject);
        }
    }

    public void InitSprint(Transform other) {
        InGameMenuScreen.instance.sliderPowerUp.SetActive(true);
        Instantiate(sprint, other);
        OnSprintActive(sprintDistance, sprintSpeed);
        GuiManager.instance.PlaySfxTrack(powerUpSound);

        var fx = Instantiate(powerUpEffect, other.position + Vector3.up, Quaternion.identity);
        Destroy(fx, 0.5f);
    }

}
