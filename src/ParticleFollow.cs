/*
 * Each frame puts this object at its parent's position plus a world offset and restores the
 * rotation it had at Awake; it needs a parent.
 */
using UnityEngine;

public class ParticleFollow : MonoBehaviour
{
    public Vector3 offset;
    Quaternion q;
    void Awake()
    {
        q = transform.rotation;
    }
    void Update()
    {
        transform.position = transform.parent.position + offset;
        transform.rotation = q;
    }
}
