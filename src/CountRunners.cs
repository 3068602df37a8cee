/*
 * Retires a delivered runner when BullringRecount reports it. It spawns that runner's matching
 * head graphic and a short explosion above it, and plays the delivery sound. It then hides the
 * runner and adds it to GameLogic's delivered count, granting a box for every runnersToBox
 * deliveries.
 */
using UnityEngine;

public class CountRunners : MonoBehaviour
{
    [Header("Components")]
    [SerializeField] GameObject explosionAnimation;
    [Header("Sounds")]
    [SerializeField] AudioClip deliverSound;

    [SerializeField] int runnersToBox = 50;

    private void OnEnable()
    {
        BullringRecount.OnRunnerDetect += OnRunnerDetected;
    }

    private void OnDisable()
    {
        BullringRecount.OnRunnerDetect -= OnRunnerDetected;
    }

    private void OnRunnerDetected(Transform other)
    {
        // The event is broadcast to every subscriber, so each instance acts only when the reported
        // transform is its own.
        if(other == this.transform)
        {
            // Indexing headers with RunnerGraphics.rng makes the head match the body variant that
            // was spawned.
            Instantiate(GetComponentInParent<RunnerGraphics>().headers[GetComponentInParent<RunnerGraphics>().rng],
                        new Vector3(transform.position.x - .2f, transform.position.y + 1.5f, transform.position.z - .3f),
                        Quaternion.identity);

            GuiManager.instance.PlaySfxTrack(deliverSound);

            var explosionGO = Instantiate(explosionAnimation,
                                new Vector3(transform.position.x - .2f, transform.position.y + 1.5f, transform.position.z - .3f),
                                Quaternion.identity);
            Destroy(explosionGO, 1f);

            gameObject.SetActive(false);

            GameLogic.instance.followersCounted++;

            if(GameLogic.instance.followersCounted >= runnersToBox)
            {
                GameLogic.instance.ObtainBox();
                // Subtracting instead of zeroing keeps any surplus; with the default 50, reaching
                // 50 grants one box and leaves 0.
                GameLogic.instance.followersCounted -= runnersToBox;
            }
        }
    }
}
