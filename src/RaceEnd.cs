/*
 * Registers the finish with GameMgr. The player reaching it raises the arrival event, where rank
 * decides a win or a loss, and any other word is only stopped and marked as arrived.
 */
using UnityEngine;

public class RaceEnd : TriggerItem
{
    private void Start()
    {
        GameMgr.instance.SetRace(transform);
    }

    protected override void OnTriggerWord(Word tar, Collider co)
    {
        if(tar == GameMgr.instance.player)
        {
            base.OnTriggerWord(tar, co);
            GameEvents.onArriveRaceEnd?.Invoke();
        }
        else
        {
            tar.StopMove();
            tar.ArriveRaceEnd();
        }
    }
}
