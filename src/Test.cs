/*
 * Logs this object's name at Awake and at Start, showing their call order.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
    private void Awake()
    {
        Debug.Log(name + "Awake");
    }
    private void Start()
    {
        Debug.Log(name + "Start");
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
