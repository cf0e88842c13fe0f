/*
 * Gives each collection type a static pool: one per closed List, HashSet and Dictionary type. Each
 * is backed by a CSObjectPool whose push callback clears the collection, so every collection from
 * Pop is empty. PoolContext only holds a pool id and a put-back callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.ObjPool
{
    /// <summary>
    /// GameObject 池上下文
    /// </summary>
    public class PoolContext
    {
        public int poolId;
        public Func<IPoolObject, bool> putback;
    }

    /// <summary>
    /// List要经常创建的话，采用这个池
    /// </summary>
    public static class ListPool<T>
    {
        /// <summary>
        /// Every closed generic type has its own static pool, so ListPool&lt;int&gt; and
        /// ListPool&lt;string&gt; never share instances. A list must not be used after Push,
        /// because the next Pop may hand it to another caller.
        /// </summary>
        private static CSObjectPool<List<T>> m_Pools = new CSObjectPool<List<T>>(null, (x) => { x.Clear(); });

        public static List<T> Pop()
        {
            return m_Pools.Pop();
        }

        public static void Push(List<T> list)
        {
            m_Pools.Push(list);
        }
    }

    /// <summary>
    /// HashSet要经常创建的话，采用这个池
    /// </summary>
    public static class HashSetPool<T>
    {
        private static CSObjectPool<HashSet<T>> m_Pools = new CSObjectPool<HashSet<T>>(null, (x) => { x.Clear(); });

        public static HashSet<T> Pop()
        {
            return m_Pools.Pop();
        }

        public static void Push(HashSet<T> hashSet)
        {
            m_Pools.Push(hashSet);
        }
    }

    /// <summary>
    /// Dictionary要经常创建的话，采用这个池
    /// </summary>
    public static class DictionaryPool<T, K>
    {
        private static CSObjectPool<Dictionary<T, K>> m_Pools = new CSObjectPool<Dictionary<T, K>>(null, (x) => { x.Clear(); });

        public static Dictionary<T, K> Pop()
        {
            return m_Pools.Pop();
        }

        public static void Push(Dictionary<T, K> dic)
        {
            m_Pools.Push(dic);
        }
    }
}
