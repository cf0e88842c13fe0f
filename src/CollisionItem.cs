/*
 * Reacts at most once to a rigidbody that carries a Word, and only after onGameStart has fired;
 * subclasses override OnCollisionWord to respond.
 */
using UnityEngine;

public class CollisionItem : MonoBehaviour
{
    bool isValuable;
    private void Awake()
    {
        GameEvents.onGameStart += SetV;
    }

    private void OnDestroy()
    {
        GameEvents.onGameStart -= SetV;
    }

    private void SetV()
    {
        isValuable = true;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (isValuable)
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
                isValuable = false;
            }
        }
    }

    protected virtual void OnCollisionWord(Word tar, Collision collision) { }
}
