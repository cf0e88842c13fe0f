/*
 * Adds speedUpAdd to the entering word's speed-up level, once per game start.
 */
using UnityEngine;

public class SpeedUpArea : TriggerItem
{
    public float speedUpAdd = 1;
    protected override void OnTriggerWord(Word tar, Collider co)
    {
        base.OnTriggerWord(tar, co);
        tar.AddSpeedUpLevel(speedUpAdd);
    }
}
