/*
 * Spawns a random body variant as a child and exposes its index as rng. CountRunners uses that
 * index to pick the matching entry in headers.
 */
using UnityEngine;

public class RunnerGraphics : MonoBehaviour
{
    [SerializeField] GameObject[] runners;
    [SerializeField] public GameObject[] headers;
    [HideInInspector] public int rng;

    void Awake()
    {
        rng = Random.Range(0, runners.Length);
        Instantiate(runners[rng], transform);
    }
}
