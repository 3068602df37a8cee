/*
 * Uses the same scrolling, 15-second lifetime and Player-tag trigger as the other pickups. On
 * pickup it shows the power-up slider, attaches the whistle visual to the player and raises
 * OnWhistleActive with whistleTime, then plays a sound and a short effect.
 */
using System;
using UnityEngine;

public class Whistle : MonoBehaviour {
    
    [Header("Whistle")]
    [SerializeField] private float whistleTime;
    [SerializeField] private GameObject whistle;
    [SerializeField] private AudioClip powerUpSound;
    [SerializeField] private GameObject powerUpEffect;

    public static event Action<float> OnWhistleActive = delegate { };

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
            InitWhistle(other.transform);
            Destroy(gameObject);
        }
    }
     
    public void InitWhistle(Transform other) {
        InGameMenuScreen.instance.sliderPowerUp.SetActive(true);
        Instantiate(whistle, other);
        OnWhistleActive(whistleTime);
        GuiManager.instance.PlaySfxTrack(powerUpSound);

        // Spawned one unit above the player, unparented, and removed after half a second.
        var fx = Instantiate(powerUpEffect, other.position + Vector3.up, Quaternion.identity);
        Destroy(fx, 0.5f);
    }

}
