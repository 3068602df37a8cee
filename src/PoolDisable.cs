/*
 * Pooled object that restarts its coin animation on reuse, then waits disableTime seconds in a
 * coroutine before stopping the animator and deactivating.
 */
using System.Collections;
using UnityEngine;

public class PoolDisable : PoolObject
{
    [SerializeField] private float disableTime = 0;

    private Animator anim = null;

    void Awake()
    {
        anim = GetComponent<Animator>();
    }

    void Update()
    {
        StartCoroutine("WaitToDisable");
    }

    override public void OnObjectReuse()
    {
        anim.Play("Coin_anim", -1, 0);
    }

    private IEnumerator WaitToDisable()
    {
        yield return new WaitForSeconds(disableTime);
        anim.StopPlayback();
        gameObject.SetActive(false);
    }
}
