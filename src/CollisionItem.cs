/*
 * Reacts at most once to a rigidbody that carries a Word, and only after onGameStart has fired;
 * subclasses override OnCollisionWord to respond.
 */
using UnityEngine;

public class CollisionItem : MonoBehaviour
{
    bool isArmed;
    private void Awake()
    {
        GameEvents.onGameStart += Arm;
    }

    private void OnDestroy()
    {
        GameEvents.onGameStart -= Arm;
    }

    private void Arm()
    {
        isArmed = true;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (isArmed)
        {
            var body = collision.collider.attachedRigidbody;
            if (body == null)
                return;
            var word = body.GetComponent<Word>();
            if (word != null)
            {
                OnCollisionWord(word, collision);
                // Cleared after the first word hit, so later collisions are ignored until the next
                // game start.
                isArmed = false;
            }
        }
    }

    protected virtual void OnCollisionWord(Word tar, Collision collision) { }
}
