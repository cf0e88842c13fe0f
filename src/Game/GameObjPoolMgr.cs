/*
 * Keeps named pools of reusable objects, one GameObjPoolRoot per name. GetObj creates a root the
 * first time a name is used and asks it for a free or new object. HideRoot and HideAllRoot recycle
 * every object a root has made. Clear destroys a root and its objects, so the name starts fresh.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{

    public class GameObjPoolMgr : Singleton<GameObjPoolMgr>
    {

        /// <summary>
        /// Created in OnInit, which the Singleton base runs once when Instance is first read.
        /// </summary>
        Dictionary<string, GameObjPoolRoot> roots;

        protected override void OnInit()
        {
            base.OnInit();
            roots = new Dictionary<string, GameObjPoolRoot>();
        }

        public void HideRoot(string _rootName)
        {
            GameObjPoolRoot tarRoot = GetRoot(_rootName);
            if (tarRoot != null)
            {
                foreach (IPoolObj _po in tarRoot.poolObjs)
                {
                    _po.RecyclePoolObj();
                }
            }
        }

        public void HideAllRoot()
        {
            foreach (var k in roots)
            {
                foreach (IPoolObj _po in k.Value.poolObjs)
                {
                    _po.RecyclePoolObj();
                }
            }
        }


        public GameObjPoolRoot GetRoot(string _rootName)
        {
            if (roots.ContainsKey(_rootName))
            {
                return roots[_rootName];
            }
            return null;
        }

        private void AddRoot(string _rootName, string _prefabPath)
        {
            GameObject _rootGo = new GameObject(_rootName);
            // Each pool root is parked at 9999 on every axis, and pooled objects are instantiated
            // as its children.
            _rootGo.transform.position = Vector3.one * 9999;
            GameObjPoolRoot _poRoot = _rootGo.AddComponent<GameObjPoolRoot>();
            _poRoot.Set(_prefabPath);
            roots.Add(_rootName, _poRoot);
        }


        public IPoolObj GetObj(string _rootName, string _prefabPath)
        {
            // The prefab path is stored only when the root is created. Later calls with the same
            // name but another path still get the first prefab.
            if (!roots.ContainsKey(_rootName))
            {
                AddRoot(_rootName, _prefabPath);
            }

            return roots[_rootName].Pop();
        }

        public void Clear(string _rootName)
        {
            if (roots.ContainsKey(_rootName))
            {
                if (roots[_rootName] != null)
                {
                    roots[_rootName].Delete();
                }
                roots.Remove(_rootName);
            }
        }

    }
}
