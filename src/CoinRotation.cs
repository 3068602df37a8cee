/*
 * Spins its object about the z axis at rotationSpeed degrees per second.
 */
using UnityEngine;

public class CoinRotation : MonoBehaviour
{
    [Header("Rotation")]
    public float rotationSpeed;
   
    void Update()
    {
        transform.Rotate(Vector3.forward * rotationSpeed * Time.deltaTime);
    }
}
