/*
 * Keeps one shared MonoBehaviour instance per subclass in a static field of each closed generic
 * type. On first use, Instance finds an existing object or creates a named GameObject; Awake
 * claims the slot for the first component that wakes. Init then marks the object
 * DontDestroyOnLoad, unless the subclass opts out, and runs OnInit once. After the registered
 * instance is destroyed, Instance returns null from then on. InstanceNotAutoCreate only reads the
 * field and never finds or creates an instance.
 */
using UnityEngine;

namespace Game
{
    public abstract class UnitySingleton<T> : MonoBehaviour where T : UnitySingleton<T>
    {
        protected abstract void OnInit();

        private static bool _isDestroyed = false;

        private static T _instance;

        private bool _IsSingletonInit = false;

        public static T Instance
        {
            get
            {
                // 已销毁的状态
                if (_isDestroyed)
                {
                    return null;
                }
                
                // 没有的话 就自己去找，找不到就创建一个
                if(_instance == null)
                {
                    _instance = FindObjectOfType(typeof(T)) as T;
                    if (_instance == null)
                    {
                        // AddComponent runs Awake at once, which stores the new component and
                        // calls Init, so only the branch that finds an existing object needs an
                        // explicit Init.
                        _instance = new GameObject($"[{typeof(T).Name}]").AddComponent<T>();
                    }
                    else
                    {
                        _instance.Init();
                    }
                }
                return _instance;
            }
        }

        public static T InstanceNotAutoCreate
        {
            get
            {
                return _instance;
            }
        }

        protected virtual void Awake()
        {
            if (_instance == null)
            {
                _instance = this as T;
                Init();
            }
        }

        protected virtual void OnDestroy()
        {
            if (_instance != this)
            {
                return;
            }
            _isDestroyed = true;
            _IsSingletonInit = false;
            _instance = null;
        }

        public void Init()
        {
            if (!_IsSingletonInit)
            {
                _IsSingletonInit = true;
                if (ShouldAutoMarkDontDestroyOnLoad)
                {
                    DontDestroyOnLoad(gameObject);
                }

                OnInit();
            }
        }

        protected virtual bool ShouldAutoMarkDontDestroyOnLoad => true;
    }
}
