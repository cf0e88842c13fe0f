/*
 * Gives a GameObject one UIPoolSet, built on its own transform the first time it is needed; Awake
 * builds it and preloads target.
 */
using UnityEngine;

namespace Game.UI
{
    public class UIPoolSetAgent : MonoBehaviour
    {
        public GameObject target;
        private UIPoolSet m_PoolSet;
        private bool m_IsInit;
        public UIPoolSet poolSet
        {
            get
            {
                CheckInit(false);
                return m_PoolSet;
            }
        }

        void CheckInit(bool preload)
        {
            if (!m_IsInit)
            {
                m_IsInit = true;
                m_PoolSet = new UIPoolSet(this.transform);
                // If poolSet is read before Awake, the set is built without preloading, and Awake
                // then does nothing.
                if (preload)
                {
                    m_PoolSet.PreInitPool(target);
                }
            }
        }

        void Awake()
        {
            CheckInit(true);
        }
    }
}
