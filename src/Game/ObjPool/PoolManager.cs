/*
 * Keeps one pool per resource path, keyed by the path's hash; the prefab is loaded from Resources
 * on first use, and its IPoolObject component supplies the growth, limit and preload counts.
 * TakeOut stamps each handed-out object with its pool id and a PutBack callback. PutBack uses that
 * id to find the pool again and clears the callback once the object is back. Pools are parented
 * under the manager's GameObject, which is set in OnInit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.ObjPool.Core;

namespace Game.ObjPool
{
    public class PoolManager : UnitySingleton<PoolManager>
    {
        static GameObject m_PoolsHolder;
        Dictionary<int, ObjectPool<IPoolObject>> m_PoolsDic = new Dictionary<int, ObjectPool<IPoolObject>>();

        protected override void OnInit()
        {
            m_PoolsHolder = gameObject;
        }

		/// <summary>
		/// Destroys every pooled instance, idle or in use, but passes false, so the per-pool holder
		/// objects stay under the manager after the dictionary is emptied.
		/// </summary>
		public void Clear()
		{
			foreach (var kv in m_PoolsDic)
			{
				kv.Value.Clear(false);
			}
			m_PoolsDic.Clear();
		}

        /// <summary>
        /// Does nothing when a pool for the path already exists, so it never adds instances to an
        /// existing pool; a new pool is filled with PreInitCountInPool instances.
        /// </summary>
        public void PreInitPool(string prefabPath)
        {
            int poolId = GeneratePoolId(prefabPath);
            var pool = GetPool(poolId);
            if (pool == null)
            {
                CreateNewPool(poolId, prefabPath, true);
            }
        }

        public IPoolObject TakeOut(string prefabPath)
        {
            var poolId = GeneratePoolId(prefabPath);
            var pool = GetPool(poolId);
            if (pool == null)
            {
                pool = CreateNewPool(poolId, prefabPath, false);
            }
            if (pool != null)
            {
                var obj = pool.Pop();
                if (obj == null)
                {
                    return null;
                }
                // The context is reused across pops; poolId and putback are rewritten each time
                // because PutBack cleared putback on the last return.
                if (obj.poolContext == null)
                {
                    obj.poolContext = new PoolContext();
                }
                obj.poolContext.poolId = poolId;
                obj.poolContext.putback = this.PutBack;
                return obj;
            }
            return null;
        }

        public bool PutBack(IPoolObject obj)
        {
            if (obj != null && obj.poolContext != null)
            {
                var pool = GetPool(obj.poolContext.poolId);
                // Push refuses objects that are not currently handed out, so a second return of
                // the same object yields false and leaves its context untouched.
                if (pool != null && pool.Push(obj))
                {
                    obj.poolContext.putback = null;
                    return true;
                }
            }
            return false;
        }

        ObjectPool<IPoolObject> GetPool(int poolId)
        {
            ObjectPool<IPoolObject> pool = null;
            if (m_PoolsDic.TryGetValue(poolId, out pool))
            {
                if (pool != null)
                {
                    return pool;
                }
                // An entry holding null is dropped so that a fresh pool can be created and added
                // under that id.
                m_PoolsDic.Remove(poolId);
            }
            return null;
        }

        ObjectPool<IPoolObject> CreateNewPool(int poolId, string prefabPath, bool preInit)
        {
            var prefab = LoadPrefab(prefabPath);
            if (prefab == null)
            {
                Debug.Log(string.Format("PoolManager : CreateNewPool() : prefab is null! prefabPath = {0}", prefabPath));
                return null;
            }
            var po = prefab.GetComponent<IPoolObject>();
            if (po == null)
            {
                Debug.Log(string.Format("PoolManager : CreateNewPool() : IPoolObject script is null! prefabPath = {0}", prefabPath));
                return null;
            }
            var poolHolderObj = new GameObject("pool_" + prefab.name);
            poolHolderObj.transform.SetParent(m_PoolsHolder.transform, false);
            var pool = new ObjectPool<IPoolObject>(prefab, po.IncreaseCountInPool, poolHolderObj.transform, po.MaxCountInPool);
            if (preInit)
            {
                pool.Alloc(po.PreInitCountInPool);
            }
            m_PoolsDic.Add(poolId, pool);
            return pool;
        }

        int GeneratePoolId(string prefabPath)
        {
            if (prefabPath == null)
            {
                throw new Exception("PoolManager : GeneratePoolId() : prefabPath == null!");
            }
            return prefabPath.GetHashCode();
        }

        GameObject LoadPrefab(string prefabPath)
        {
            return Resources.Load<GameObject>(prefabPath);
        }
    }
}
