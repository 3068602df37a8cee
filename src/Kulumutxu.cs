/*
 * A pickup that scrolls left at the game speed and removes itself after 15 seconds. On player
 * contact it increments the Kulumutxu count and saves player data, each only when its manager
 * exists. It then raises OnGetKulumutxu, plays a sound, shows a half-second effect one unit above
 * the player and destroys itself.
 */
using System;
using UnityEngine;

public class Kulumutxu : MonoBehaviour
{
    #region EventDeclaration
    public static event Action OnGetKulumutxu = delegate { };
    #endregion

    [Header("Kulumutxu")]
    float speed;

    [SerializeField] GameObject powerUpEffect;
    [SerializeField] AudioClip powerUpSound;

    private void Awake()
    {
        Destroy(gameObject, 15f);
    }
    private void Update()
    {
        // Read every frame so sprint and death speed changes apply at once.
        speed = GameController.instance.currentGameSpeed;
        transform.Translate(Vector3.left * speed * Time.deltaTime);
    }


    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            if (ResourcesManager.instance != null)
            {
                ResourcesManager.instance.Kulumutxu++;
            }
            if (PlayerDataLogic.instance != null)
            {
                PlayerDataLogic.instance.SaveData();
            }

            OnGetKulumutxu();
            GuiManager.instance.PlaySfxTrack(powerUpSound);
            Destroy(Instantiate(powerUpEffect, other.transform.position + Vector3.up, Quaternion.identity),0.5f);
            Destroy(gameObject);
        }


    }

}
