/*
 * Holds a per-object swimming speed set in the inspector, default 1.
 */
using UnityEngine;

public class ModelsParameters : MonoBehaviour
{
    public float swimmingSpeed = 1f;
}
