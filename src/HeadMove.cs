/*
 * Moves a head graphic toward the runner-count panel on screen at uiSpeed, then raises
 * OnHeadTrigger and destroys itself on arrival.
 */
using UnityEngine;

public class HeadMove : MonoBehaviour
{
    public static event System.Action OnHeadTrigger = delegate { };
    [Header("UI")]
    public float uiSpeed;

    private Vector3 target;

    void Awake()
    {
        target = Camera.main.ScreenToWorldPoint(InGameMenuScreen.instance.runnerCountPanel.transform.position);
    }

    void Update()
    {
        // Arrival is checked before moving, so the event fires on the frame after the head reaches
        // the target.
        if(transform.position == target)
        {
            OnHeadTrigger();
            Destroy(gameObject);
        }
        transform.position = Vector3.MoveTowards(transform.position, target, uiSpeed * Time.deltaTime);
    }
}
