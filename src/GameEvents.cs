/*
 * Static Action hooks that other objects subscribe to for game start, race end, level outcome and
 * word events.
 */
using System;
using UnityEngine;

public class GameEvents : MonoBehaviour
{
    public static Action onGameStart;
    public static Action onArriveRaceEnd;
    public static Action onLevelEnd;
    public static Action onLevelFailed;
    public static Action<int> onRunEndToHitWord;
    public static Action<WordType> onClickWord;
}
