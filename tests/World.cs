/*
 * Test helpers: runs frames through the engine stand-in and captures what the game logs.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class World
{
    /// <summary>Clears the scene objects, then runs the action and returns all it logged.</summary>
    public static string Log(Action action)
    {
        var old = Console.Out;
        var sw = new StringWriter();
        Console.SetOut(sw);
        try { action(); }
        finally { Console.SetOut(old); }
        return sw.ToString();
    }

    /// <summary>A fresh scene holding only an event system, as the main scene has one.</summary>
    public static void ResetWithEventSystem()
    {
        Engine.Reset();
        var events = new GameObject("EventSystem");
        events.AddComponent<UnityEngine.EventSystems.EventSystem>();
        events.AddComponent<InputModel>();
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Step(0.02f);
    }
}

/// <summary>A pooled object as a GameObjPoolRoot caller hands it in.</summary>
public class PoolItem : MonoBehaviour, Game.IPoolObj
{
    public bool IsActive { get { return gameObject.activeSelf; } }
    public void RecyclePoolObj() { gameObject.SetActive(false); }
    public GameObject GetGameObject() { return gameObject; }
}

/// <summary>A pooled object as a PoolManager caller hands it in.</summary>
public class PooledThing : MonoBehaviour, Game.ObjPool.IPoolObject
{
    public int maxCount;
    public int spawns, unspawns;
    public Game.ObjPool.PoolContext poolContext { get; set; }
    public int IncreaseCountInPool { get { return 1; } }
    public int MaxCountInPool { get { return maxCount; } }
    public int PreInitCountInPool { get { return 1; } }
    public void OnSpawn() { spawns++; }
    public void OnUnspawn() { unspawns++; }
    public GameObject AttachedGameObject { get { return gameObject; } }
}
