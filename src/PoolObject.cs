/*
 * Base for pooled objects; subclasses override the reuse hook, and Destroy only deactivates.
 */
using UnityEngine;

public class PoolObject : MonoBehaviour
{
   public virtual void OnObjectReuse()
    {
    }

    protected void Destroy()
    {
        gameObject.SetActive(false);
    }
}
