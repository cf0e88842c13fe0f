/*
 * Runs actions handed over by SDK callbacks on the main thread: SafeCallback queues the action and
 * the next Update of the singleton runs everything queued so far.
 */
using System;
using System.Collections.Generic;
using Game;

public class MainThreadCall : UnitySingleton<MainThreadCall>
{
    private static readonly Queue<Action> m_Actions = new Queue<Action>();

    protected override void OnInit()
    {
    }

    public static void SafeCallback(Action action)
    {
        if (action == null)
        {
            return;
        }
        lock (m_Actions)
        {
            m_Actions.Enqueue(action);
        }
        // Touching Instance makes sure an object exists whose Update drains the queue.
        if (Instance == null)
        {
            return;
        }
    }

    void Update()
    {
        Action[] actions;
        lock (m_Actions)
        {
            actions = m_Actions.ToArray();
            m_Actions.Clear();
        }
        foreach (var action in actions)
        {
            action();
        }
    }
}
