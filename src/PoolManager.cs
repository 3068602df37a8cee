/*
 * Keeps a pool of inactive copies for each prefab and hands them out in turn, so spawning reuses
 * objects instead of instantiating new ones.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolManager : MonoBehaviour
{
    public static PoolManager instance;

    /// <summary>
    /// One queue per prefab, keyed by the prefab reference; it holds every copy made for that
    /// prefab, active or not, in the order they are handed out.
    /// </summary>
    private Dictionary<GameObject, Queue<GameObject>> pools = new Dictionary<GameObject, Queue<GameObject>>();

    void Awake()
    {
        instance = this;
    }

    public void CreatePool(GameObject prefab, int poolSize)
    {
        // A second call for the same prefab keeps the existing pool, even with a larger poolSize.
        if (pools.ContainsKey(prefab))
        {
            return;
        }
        Queue<GameObject> pool = new Queue<GameObject>();
        for (int i = 0; i < poolSize; i++)
        {
            GameObject newObject = Instantiate(prefab);
            newObject.SetActive(false);
            pool.Enqueue(newObject);
        }
        pools.Add(prefab, pool);
    }

    public void ReuseObject(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        // Needs an earlier CreatePool for this prefab, or the lookup throws; Dequeue also throws
        // on a pool built with size 0.
        Queue<GameObject> pool = pools[prefab];
        GameObject objectToReuse = pool.Dequeue();
        // Requeuing at the tail makes a ring: with 3 copies, the fourth call takes the first copy
        // again, even if it is still active.
        pool.Enqueue(objectToReuse);

        objectToReuse.transform.position = position;
        objectToReuse.transform.rotation = rotation;
        objectToReuse.SetActive(true);
        // Each copy must carry a PoolObject component, or this call fails after the copy is
        // already placed and active.
        objectToReuse.GetComponent<PoolObject>().OnObjectReuse();
    }

    public void DestroyPool(GameObject prefab)
    {
        Queue<GameObject> pool;
        if (!pools.TryGetValue(prefab, out pool))
        {
            return;
        }
        foreach (GameObject pooledObject in pool)
        {
            Destroy(pooledObject);
        }
        pools.Remove(prefab);
    }
}
