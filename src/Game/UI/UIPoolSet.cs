/*
 * One object pool per prefab, kept under the transform of the window or agent that owns the set.
 */
using System.Collections.Generic;
using Game.ObjPool.Core;
using UnityEngine;

namespace Game.UI
{
    public class UIPoolSet
    {
        private Transform m_Holder;
        private Dictionary<GameObject, ObjectPool> m_Pools = new Dictionary<GameObject, ObjectPool>();

        public UIPoolSet(Transform holder)
        {
            m_Holder = holder;
        }

        public void PreInitPool(GameObject prefab)
        {
            if (prefab == null || m_Pools.ContainsKey(prefab))
            {
                return;
            }
            ObjectPool pool = new ObjectPool(prefab, 1, m_Holder);
            pool.Alloc(1);
            m_Pools.Add(prefab, pool);
        }
    }
}
