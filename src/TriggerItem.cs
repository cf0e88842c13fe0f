/*
 * Base class for one-shot trigger zones. Each game-start event arms it, it reacts to the first
 * collider whose rigidbody carries a Word, and it then stays disarmed until the next start.
 */
using UnityEngine;

public class TriggerItem : MonoBehaviour
{
    private bool isArmed;
    void Awake()
    {
        GameEvents.onGameStart += Arm;
    }

    void OnDestroy()
    {
        GameEvents.onGameStart -= Arm;
    }
    void Arm()
    {
        this.isArmed = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (isArmed) 
        {
            var w = other.attachedRigidbody.GetComponent<Word>();
            if (w != null)
            {
                OnTriggerWord(w, other);
            }
        }
    }

    protected virtual void OnTriggerWord(Word tar,Collider co)
    {
        isArmed = false;
    }
}
