/*
 * Gives one shared instance of T that is created on first access to Instance.
 */
using UnityEngine;

/// <summary>
/// 线程安全的Singleton
/// </summary>
public class Singleton<T> where T : new()
{
    static object syncRoot = new object();
    private static T _instance;
    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                lock (syncRoot)
                {
                    // Checked again inside the lock so that two threads that both pass the first
                    // check create only one instance.
                    if (_instance == null)
                    {
                        _instance = new T();
                    }
                }
            }
            return _instance;
        }
    }

    public virtual void Update()
    {

    }

    public virtual void LateUpdate()
    {

    }
}
