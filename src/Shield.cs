/*
 * Moves the pickup left each frame at GameController's current speed and destroys it after 15
 * seconds. When a Player-tagged collider enters its trigger, it grants the shield to that player
 * and removes itself.
 */
using UnityEngine;
using System;

public class Shield : MonoBehaviour {

    [SerializeField] private GameObject shield;
    [SerializeField] private AudioClip powerUpSound;
    [SerializeField] private GameObject powerUpEffect;

    /// <summary>
    /// Initialised with an empty delegate so raising it with no subscribers does not throw.
    /// </summary>
    public static event Action OnShieldActive = delegate { };

    private float speed;

    void Awake(){
        Destroy(gameObject, 15f);
    }

    void Update() {
        speed = GameController.instance.currentGameSpeed;
        transform.Translate(Vector3.left * speed * Time.deltaTime);
    }

    private void OnTriggerEnter(Collider other) {
        if (other.tag == "Player") {
            InitShield(other.transform);
            Destroy(gameObject);
        }
    }

    public void InitShield(Transform other) {
        OnShieldActive();
        Instantiate(shield, other);
        GuiManager.instance.PlaySfxTrack(powerUpSound);

        var fx = Instantiate(powerUpEffect, other.position + Vector3.up, Quaternion.identity);
        Destroy(fx, 0.5f);
    }
}
