/*
 * A pooled obstacle that scrolls left at the game speed. It explodes on contact with a bull, with
 * a weapon collider whose parent PlayerJump is jumping, or with an invincible or shielded player.
 * Exploding shows the current biome's pooled animation half a unit up, plays a sound and
 * deactivates the obstacle. Every player contact raises OnTriggerPlayer, including ones that
 * explode it.
 */
using System;
using UnityEngine;

public class MoveObstacle : PoolObject
{
    #region EventDeclaration
    public static event Action OnTriggerPlayer = delegate { };

    #endregion

    [Header("Movement")]
    float speed;
    GameController gameController;

    [Header("Sound FX")]
    [SerializeField] AudioClip collisionSound;
    [SerializeField] AudioClip explosionSound;

    void Start()
    {
        gameController = GameController.instance;
    }

    void Update()
    {
        speed = gameController.currentGameSpeed;
        transform.Translate(Vector3.left * speed * Time.deltaTime);
    }

    #region CollisionLogic
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Bull")
        {
            BoxExplosion();

        }
        // The && short-circuit means GetComponentInParent runs only for Weapon colliders.
        if(other.tag == "Weapon" && other.GetComponentInParent<PlayerJump>().isJumping == true)
        {
            BoxExplosion();
        }
        if (other.tag == "Player")
        {
            if (other.GetComponent<PlayerMovement>().invincible == true || other.GetComponent<PlayerMovement>().shieldUp == true)
            {
                BoxExplosion();
            }
            else
            {
                GuiManager.instance.PlaySfxTrack(collisionSound);
            }
            

            OnTriggerPlayer();
        }
    }

    void BoxExplosion()
    {
        // The prefab comes from the biome active now, so the effect matches whichever biome
        // ChangeBiome last created.
        PoolManager.instance.ReuseObject(gameController.currentBiome.GetComponent<Biome>().animationObstaclePrefab, new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z), Quaternion.identity);
        GuiManager.instance.PlaySfxTrack(explosionSound);
        gameObject.SetActive(false);
    }

    #endregion
}
