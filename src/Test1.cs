/*
 * Logs its name at Awake and Start, then calls GameStart from Start.
 */
using UnityEngine;

public class Test1 : MonoBehaviour
{

    private void Awake()
    {
        Debug.Log(name + "Awake");
    }
    private void Start()
    {
        Debug.Log(name + "Start");
        GameStart();
    }

    void GameStart()
    {
        
    }

}
