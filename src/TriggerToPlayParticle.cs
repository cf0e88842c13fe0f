/*
 * Plays the assigned particle system when a word first enters after game start.
 */
using UnityEngine;

public class TriggerToPlayParticle : TriggerItem
{
    public ParticleSystem particle;
    protected override void OnTriggerWord(Word tar, Collider co)
    {
        base.OnTriggerWord(tar, co);
        particle?.Play();
    }
}
