/*
 * Keeps the shadow on the ground beneath target while target stays at height 1 or below, and
 * destroys the shadow once target rises above that.
 */
using UnityEngine;

public class Shadow : MonoBehaviour
{
    public Transform target;

    private void Update()
    {
        if(target.transform.position.y <= 1)
        {
            transform.position = new Vector3(target.position.x, 0, target.position.z);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
