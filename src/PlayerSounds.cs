/*
 * Component whose Start and Update hooks run with empty bodies.
 */
using UnityEngine;

public class PlayerSounds : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
