/*
 * Gives a plain class T one shared instance, created lazily. The first read of Instance builds it
 * under a lock and runs Init, which calls OnInit once per instance. InstanceNotAutoCreate returns
 * null until Instance has been read.
 */
namespace Game
{
    public abstract class Singleton<T>
       where T : Singleton<T>, new()
    {
        private bool _IsSingletonInit;

        private static volatile T _instance = default(T);
        private static object _lock = new object();

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        // Checked again inside the lock so two threads racing on first access
                        // build only one instance; it is published only once Init has run.
                        if (_instance == null)
                        {
                            T instance = new T();
                            instance.Init();
                            _instance = instance;
                        }
                    }
                }
                return _instance;
            }
        }
        protected Singleton()
        {
        }

        public static T InstanceNotAutoCreate
        {
            get
            {
                return _instance;
            }
        }

        public void Init()
        {
            if (!_IsSingletonInit)
            {
                _IsSingletonInit = true;
                OnInit();
            }
        }

        protected virtual void OnInit()
        {
        }
    }
}
