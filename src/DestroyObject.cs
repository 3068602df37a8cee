/*
 * Destroys the parent object once its renderer is no longer seen by any camera after having been
 * visible, so objects never shown are left alone.
 */
using UnityEngine;

public class DestroyObject : MonoBehaviour
{
    bool wasVisible;

    void OnBecameVisible()
    {
        wasVisible = true;
    }
    void OnBecameInvisible()
    {
        if (wasVisible && transform.parent != null)
        {
            Destroy(transform.parent.gameObject);
        }
    }
}
