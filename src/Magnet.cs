/*
 * A magnet pickup that scrolls left at the game speed and is removed after 15 seconds. On player
 * contact, InitMagnet shows the power-up slider and parents the magnet prefab under the player. It
 * also raises OnMagnetActive with magnetTime, which GameController turns into an expiry time, and
 * plays a sound with a half-second effect.
 */
using System;
using UnityEngine;


public class Magnet : MonoBehaviour
{
    public static event Action<float> OnMagnetActive = delegate { };

    [Header("Magnet")]
    [SerializeField] float magnetTime;
    float speed;

    [SerializeField] GameObject magnet;
    [SerializeField] AudioClip powerUpSound;
    [SerializeField] GameObject powerUpEffect;

    void Awake() //Destroy unwanted objects
    {
        Destroy(gameObject, 15f);
    }

    private void Update()
    {
        speed = GameController.instance.currentGameSpeed;
        transform.Translate(Vector3.left * speed * Time.deltaTime);

    }

    void OnTriggerEnter(Collider other)
    {

        if (other.tag == "Player")
        {
            InitMagnet(other.transform);
            Destroy(gameObject);
        }

    }

    /// <summary>
    /// Public and takes any transform, so a magnet can be started without a collision.
    /// </summary>
    public void InitMagnet(Transform other)
    {
        InGameMenuScreen.instance.sliderPowerUp.SetActive(true);
        Instantiate(magnet, other);
        OnMagnetActive(magnetTime);
        GuiManager.instance.PlaySfxTrack(powerUpSound);
        Destroy(Instantiate(powerUpEffect, other.transform.position + Vector3.up, Quaternion.identity), 0.5f);
    }
}
