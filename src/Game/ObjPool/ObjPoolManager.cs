/*
 * Keeps one ObjectPool of GameObjects per prefab name. A pool is created lazily on the first
 * TakeOut, or up front through PreInitPool. Each pool gets its own "pool_<name>" holder object
 * under a shared "[ObjPools]" scene object, which OnInit finds or creates. Prefabs given by path
 * come from Resources.Load. PutBack maps an instance back to its pool by name, dropping the
 * "(Clone)" suffix that Object.Instantiate appends. Instances with other names need the overload
 * that takes an explicit name.
 */
using System;
using System.Collections.Generic;
using Game.ObjPool.Core;
using UnityEngine;

namespace Game.ObjPool
{
    /// <summary>
    /// GameObject 池。获取一个 GameObject 时，要考虑它的脚本状态，详见 Game.ObjPool.Core.ObjectPool
    /// </summary>
    public class ObjPoolManager : UnitySingleton<ObjPoolManager>
    {
        private Dictionary<string, ObjectPool> m_PoolDic = new Dictionary<string, ObjectPool>();
        /// <summary>
        /// This holder is static and set in OnInit. CreateNewPool dereferences it, so OnInit must
        /// run before any pool is created.
        /// </summary>
        private static GameObject m_PoolsHolder;

        protected override void OnInit()
        {
            //需要检查是否已经存在
            m_PoolsHolder = GameObject.Find("[ObjPools]");
            if (m_PoolsHolder == null)
            {
                m_PoolsHolder = new GameObject("[ObjPools]");
            }

            // This hides the manager's own object, not the "[ObjPools]" holder.
            gameObject.hideFlags = HideFlags.HideInHierarchy;
        }

        public void Clear()
        {
            foreach (KeyValuePair<string, ObjectPool> kvp in m_PoolDic)
            {
                kvp.Value.Clear(false);
            }
            // After Clear the dictionary is empty, so the next TakeOut or PreInitPool builds fresh
            // pools.
            m_PoolDic.Clear();
        }

        public void PreInitPool(string prefabPath, int initCount)
        {
            GameObject prefab = LoadPrefab(prefabPath);
            PreInitPool(prefab, initCount);
        }

        public void PreInitPool(GameObject prefab, int initCount)
        {
            if (prefab != null)
            {
                // Pools are keyed by prefab name, so two prefabs with the same name share one
                // pool. If a pool already exists, nothing happens and initCount is ignored.
                ObjectPool pool = GetPool(prefab.name);
                if (pool == null)
                {
                    CreateNewPool(prefab, true, initCount);
                }
            }
        }

        public GameObject TakeOut(string prefabPath)
        {
            GameObject prefab = LoadPrefab(prefabPath);
            return TakeOut(prefab);
        }

        public GameObject TakeOut(GameObject prefab)
        {
            if (prefab != null)
            {
                ObjectPool pool = GetPool(prefab.name);
                if (pool == null)
                {
                    // A pool created lazily here has preInit set to false, so nothing is allocated
                    // before the first Pop.
                    pool = CreateNewPool(prefab, false, 1);
                }

                if (pool != null)
                {
                    return pool.Pop();
                }
            }

            return null;
        }

        public bool PutBack(GameObject obj)
        {
            return PutBack(obj, null);
        }

        public bool PutBack(GameObject obj, string objName)
        {
            if (obj != null)
            {
                if (string.IsNullOrEmpty(objName))
                {
                    objName = obj.name;
                }

                if (objName.EndsWith("(Clone)"))
                {
                    // The trailing 7 characters are "(Clone)". For example, "Bullet(Clone)" has
                    // length 13, and Remove(6, 7) leaves "Bullet".
                    objName = objName.Remove(objName.Length - 7, 7);
                }

                ObjectPool pool = GetPool(objName);
                if (pool != null)
                {
                    // The result is false when no pool matches the name. The object is then left
                    // as it is.
                    return pool.Push(obj);
                }
            }

            return false;
        }

        private ObjectPool GetPool(string objectName)
        {
            if (!string.IsNullOrEmpty(objectName))
            {
                ObjectPool pool = null;
                if (m_PoolDic.TryGetValue(objectName, out pool))
                {
                    if (pool != null)
                    {
                        return pool;
                    }
                    else
                    {
                        // A null entry is dropped, so that CreateNewPool can later Add the same
                        // key without throwing.
                        m_PoolDic.Remove(objectName);
                    }
                }
            }

            return null;
        }

        private ObjectPool CreateNewPool(GameObject prefab, bool preInit, int preInitCount = 1)
        {
            if (prefab == null)
            {
                Debug.Log("ObjPoolManager : CreateNewPool() : prefab is null!");
                return null;
            }

            // new a gameObject attached this pool.
            var poolHolderObj = new GameObject("pool_" + prefab.name);
            poolHolderObj.transform.SetParent(m_PoolsHolder.transform, false);

            ObjectPool pool = new ObjectPool(prefab, 1, poolHolderObj.transform, -1);

            if (preInit)
            {
                pool.Alloc(preInitCount);
            }

            // Dictionary.Add throws on an existing key. Callers only reach this after GetPool
            // returned null, which also removed any null entry.
            m_PoolDic.Add(prefab.name, pool);

            return pool;
        }

        private GameObject LoadPrefab(string prefabPath)
        {
            // Resources.Load returns null when nothing is at the path. TakeOut then returns null,
            // and PreInitPool does nothing.
            return Resources.Load<GameObject>(prefabPath);
        }
    }
}
