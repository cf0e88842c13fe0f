/*
 * Reuses instances of one prefab whose root carries a T component: instances sit deactivated in an
 * idle list under a holder transform and move to a using list when popped. Pop grows the pool on
 * demand by the configured step, bounded by the optional maximum. Push or PushAll move objects
 * back, calling OnUnspawn and resetting the transform. The maximum is checked against the sum of
 * both lists.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Game.ObjPool.Core
{
    public class ObjectPool<T> where T : class, IPoolObject
    {
        GameObject m_Prefab;
        int m_IncreaseCount;
        int m_MaxCount;
        Transform m_IdleParent;

        List<T> m_IdleList = new List<T>();
        List<T> m_UsingList = new List<T>();

        public int Count
        {
            get
            {
                return m_IdleList.Count + m_UsingList.Count;
            }
        }

        public ObjectPool(GameObject prefab, int increaseCount, Transform idleParent = null, int maxCount = 0)
        {
            m_Prefab = prefab;
            // Negative values become 0; a step of 0 turns off automatic growth in Pop, and a
            // maximum of 0 means no cap.
            m_IncreaseCount = (increaseCount > 0) ? increaseCount : 0;
            m_IdleParent = idleParent;
            m_MaxCount = (maxCount > 0) ? maxCount : 0;
        }

        public void Alloc(int allocCount)
        {
            if (m_MaxCount > 0)
            {
                int curCount = this.Count;
                if (curCount >= m_MaxCount)
                {
                    return;
                }
                // Trims the request to the space left, e.g. a maximum of 10 with 8 existing and 5
                // requested allocates 2.
                if ((curCount + allocCount) > m_MaxCount)
                {
                    allocCount = m_MaxCount - curCount;
                }
            }
            for (var i = 0; i < allocCount; i++)
            {
                var obj = GameObject.Instantiate(m_Prefab);
                if (obj != null)
                {
                    obj.transform.SetParent(m_IdleParent, false);
                    obj.SetActive(false);
                    var o = obj.GetComponent<T>();
                    if (o == null)
                    {
                        // The offending instance has already been created and parented, and
                        // instances from earlier iterations remain in the idle list.
                        throw new Exception(string.Format("ObjectPool<{0}> : Alloc() : T is null! T = {0}", typeof(T).Name));
                    }
                    m_IdleList.Add(o);
                }
            }
        }

        public T Pop()
        {
            if ((m_IdleList.Count == 0) && (m_IncreaseCount > 0))
            { // 如果对象池为空，则自动申请新对象
                this.Alloc(m_IncreaseCount);
            }
            if (m_IdleList.Count > 0)
            {
                // Takes the oldest idle entry; OnSpawn runs while the object is still inactive,
                // and only then is it activated.
                var obj = m_IdleList[0];
                m_UsingList.Add(obj);
                m_IdleList.Remove(obj);
                obj.OnSpawn();
                obj.AttachedGameObject.SetActive(true);
                return obj;
            }
            return null;
        }

        public bool Push(T obj)
        {
            // Exists compares references by walking the whole using list, so each return costs
            // time linear in the number of objects out.
            if (obj != null && m_UsingList.Exists(x => x == obj))
            { // 当且仅当此对象是由对象池分配出来的时候，才可以回池
                obj.OnUnspawn();
                var go = obj.AttachedGameObject;
                go.SetActive(false);
                go.transform.SetParent(m_IdleParent, false);
                go.transform.localPosition = Vector3.zero;
                go.transform.localRotation = Quaternion.identity;
                // Scale is restored from the prefab rather than set to one, so a prefab with a
                // non-unit scale keeps it.
                go.transform.localScale = m_Prefab.transform.localScale;
                m_IdleList.Add(obj);
                m_UsingList.Remove(obj);
                return true;
            }
            return false;
        }

        public void PushAll(Action<T> onBeforePush = null)
        {
            if (m_UsingList.Count > 0)
            {
                // Walking from the end lets entries be removed from m_UsingList during the loop
                // without skipping any; onBeforePush sees each object before OnUnspawn runs.
                for (var i = m_UsingList.Count - 1; i >= 0; --i)
                {
                    var obj = m_UsingList[i];
                    if (onBeforePush != null)
                    {
                        onBeforePush(obj);
                    }
                    obj.OnUnspawn();
                    var go = obj.AttachedGameObject;
                    go.SetActive(false);
                    go.transform.SetParent(m_IdleParent, false);
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localRotation = Quaternion.identity;
                    go.transform.localScale = m_Prefab.transform.localScale;
                    m_IdleList.Add(obj);
                    m_UsingList.Remove(obj);
                }
            }
        }

        /// <summary>
        /// Objects still in use are destroyed too, and DestroyImmediate destroys them at once
        /// rather than at the end of the frame; the holder is destroyed only when asked.
        /// </summary>
        public void Clear(bool deleteHolderObject = false)
        {
            for (int i = 0; i < m_IdleList.Count; ++i)
            {
                var obj = m_IdleList[i];
                if (obj != null)
                {
                    GameObject.DestroyImmediate(obj.AttachedGameObject);
                }
            }
            for (int i = 0; i < m_UsingList.Count; ++i)
            {
                var obj = m_UsingList[i];
                if (obj != null)
                {
                    GameObject.DestroyImmediate(obj.AttachedGameObject);
                }
            }
            m_IdleList.Clear();
            m_UsingList.Clear();

            if (deleteHolderObject && m_IdleParent != null)
            {
                GameObject.DestroyImmediate(m_IdleParent.gameObject);
            }
        }
    }
}
