/*
 * When a word collides during play, fires the level-end event and plays the particles; the handler
 * stops play, so later hits are ignored.
 */
using UnityEngine;

public class LevelEnd : CollisionItem
{
    public ParticleSystem p;

    protected override void OnCollisionWord(Word tar, Collision co)
    {

        if(GameMgr.instance.IsGamePlaying)
        {
            GameEvents.onLevelEnd?.Invoke();
            p.Play();
        }
    }
}
