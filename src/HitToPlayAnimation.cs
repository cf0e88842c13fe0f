/*
 * Replays the animator state anName from its start on layer 0 when something hits this object, by
 * trigger or by collision as isTrigger selects. playTimes counts down to zero, and a negative
 * start never reaches zero.
 */
using UnityEngine;

public class HitToPlayAnimation : MonoBehaviour
{
    public bool isTrigger;
    public Animator an;
    public string anName;
    public int playTimes = 1;
    private void OnTriggerEnter(Collider other)
    {
        if (playTimes == 0)
            return;
        if (isTrigger)
        {
            an.Play(anName, 0, 0);
            playTimes--;
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (playTimes == 0)
            return;
        if (!isTrigger)
        {
            playTimes--;
            an.Play(anName, 0, 0);
        }
    }
}
