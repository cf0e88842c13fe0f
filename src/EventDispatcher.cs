/*
 * Sends named events to listeners. A listener added with AddListenerOnce is removed before it is
 * called, so it runs for one dispatch only.
 */
using System;
using System.Collections.Generic;

public class EventDispatcher
{
    private Dictionary<string, List<Action<string, object[]>>> m_OnceListeners = new Dictionary<string, List<Action<string, object[]>>>();

    public void AddListenerOnce(string evtId, Action<string, object[]> listener)
    {
        if (string.IsNullOrEmpty(evtId) || listener == null)
        {
            return;
        }
        List<Action<string, object[]>> list;
        if (!m_OnceListeners.TryGetValue(evtId, out list))
        {
            list = new List<Action<string, object[]>>();
            m_OnceListeners.Add(evtId, list);
        }
        list.Add(listener);
    }

    public void DispatchEvent(string evtId, params object[] paras)
    {
        List<Action<string, object[]>> list;
        if (string.IsNullOrEmpty(evtId) || !m_OnceListeners.TryGetValue(evtId, out list))
        {
            return;
        }
        m_OnceListeners.Remove(evtId);
        foreach (var listener in list)
        {
            listener(evtId, paras);
        }
    }
}
