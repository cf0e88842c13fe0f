/*
 * Spins the object each frame at rotationSpeed degrees per second.
 */
using UnityEngine;


public class AutoRotate : MonoBehaviour
{
    public Vector3 rotationSpeed;
    // Update is called once per frame
    void Update()
    {
        transform.Rotate(rotationSpeed * Time.deltaTime);
    }
}
