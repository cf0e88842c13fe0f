/*
 * Holds every instance made from one Resources prefab and hands them out again. Pop returns the
 * first object whose IsActive is false. When none is free, it instantiates a new one as a child of
 * this root. Pop never changes the state of the object it returns. Delete destroys all tracked
 * objects and then the root itself.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class GameObjPoolRoot : MonoBehaviour
    {
        #region 属性

        protected string prefabPath;
        [HideInInspector]
        public List<IPoolObj> poolObjs = new List<IPoolObj>();//objs

        private GameObject prefab;

        #endregion 属性


        #region public functions

        public void Set(string _prefabPath)
        {
            prefabPath = _prefabPath;
        }

        public IPoolObj CreatePrefab()
        {
            if (prefab == null)
            {
                // Loaded from Resources on the first creation and cached for later ones.
                prefab = Resources.Load<GameObject>(prefabPath);
            }

            if(prefab == null)
            {
                Debug.LogError("null: " + prefabPath);
                return null;
            }

            GameObject _go = GameObject.Instantiate(prefab, transform);

            IPoolObj _ipr = _go.GetComponent<IPoolObj>();
            if (_ipr == null)
            {
                Debug.LogError("pool obj get null");
                return null;
            }
            
			poolObjs.Add(_ipr);

            // Names count up with the list, so a prefab named Coin yields Coin1, Coin2 and so on.
            _go.name = prefab.name + poolObjs.Count;

            return _ipr;
        }

        public IPoolObj Pop()
        {
            if (poolObjs.Count == 0)
            {
                return CreatePrefab();
            }

            foreach (IPoolObj _po in poolObjs)
            {
                if (!_po.IsActive)
                {
                    return _po;
                }
            }
            return CreatePrefab();
        }

        public void Delete()
        {
            foreach (IPoolObj _po in poolObjs)
            {
                GameObject _go = _po.GetGameObject();
                if (_go != null)
                {
                    Destroy(_go);
                }
            }

            Destroy(gameObject);
        }
        #endregion public functions
    }

}
