/*
 * Static shortcuts that forward preloading, taking out and returning of pooled objects, by prefab
 * or by resource path, to the UnitySingleton instance of ObjPoolManager.
 */
using UnityEngine;

namespace Game.ObjPool
{
    public static class PoolHelper
    {
        #region API

		public static void PreLoad(GameObject prefab, int count)
		{
            ObjPoolManager.Instance.PreInitPool(prefab, count);
		}
        public static void PreLoad(string prefabPath, int count)
        {
            ObjPoolManager.Instance.PreInitPool(prefabPath, count);
        }
        public static GameObject Pop(GameObject prefab)
        {
            return ObjPoolManager.Instance.TakeOut(prefab);
        }
        public static GameObject Pop(string prefabPath)
        {
            return ObjPoolManager.Instance.TakeOut(prefabPath);
        }
        /// <summary>
        /// Reads InstanceNotAutoCreate instead of Instance and reports false when it is null, in
        /// which case the object is left as it is.
        /// </summary>
        public static bool Push(GameObject obj)
        {
            if (ObjPoolManager.InstanceNotAutoCreate != null)
            {
                return ObjPoolManager.InstanceNotAutoCreate.PutBack(obj);
            }
            return false;
        }
		#endregion
	}
}
