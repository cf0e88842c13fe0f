/*
 * The game's window manager. OnInit instantiates the UI Root prefab, whose children Normal, Fixed
 * and Top hold the windows of each type, and whose UICamera renders them.
 */
using System;
using System.Collections.Generic;
using Game.UI.Core;
using UnityEngine;

namespace Game.UI
{
    public class UIManager : BaseUIManager<UIManager>
    {
        private Dictionary<UIWindowType, Transform> m_WindowRoots = new Dictionary<UIWindowType, Transform>();

        public UICamera uiCamera { get; private set; }

        protected override void OnInit()
        {
            // The UI root is made once here and kept across scene loads, so windows survive level
            // changes.
            GameObject uiRoot = Instantiate(Resources.Load<GameObject>(UIResourceDefine.uiRootPrefabPath));
            DontDestroyOnLoad(uiRoot);
            // true also searches inactive children for the camera.
            uiCamera = uiRoot.GetComponentInChildren<UICamera>(true);
            foreach (UIWindowType windowType in Enum.GetValues(typeof(UIWindowType)))
            {
                // Each layer root is found by the enum name: Normal, Fixed or Top. A missing child
                // stores null.
                m_WindowRoots[windowType] = uiRoot.transform.Find(windowType.ToString());
            }
        }

        protected override Transform GetTargetWindowRoot(UIWindowType windowType)
        {
            Transform root;
            // TryGetValue leaves null for a type with no entry, and that null is returned.
            m_WindowRoots.TryGetValue(windowType, out root);
            return root;
        }

        protected override int GetTargetWindowBaseDepth(UIWindowType windowType)
        {
            // Normal starts at 1000, Fixed at 2000 and Top at 3000, so later layers draw above
            // earlier ones.
            return ((int)windowType + 1) * 1000;
        }

        public T ShowWindow<T>() where T : BaseWindow
        {
            // The show is always animated and carries no data. as T gives null if the returned
            // window is not a T.
            return Base_ShowWindow(typeof(T), true, null, null) as T;
        }

        public void HideWindow<T>(bool animate) where T : BaseWindow
        {
            Base_HideWindow(typeof(T), animate, null, null);
        }

        public void HideWindow(BaseWindow window, bool animate)
        {
            // The window is looked up by its runtime type, so a subclass counts as its own window.
            Base_HideWindow(window.GetType(), animate, null, null);
        }

        public void HideWindow(BaseWindow window, Action onComplete)
        {
            // This overload always animates and hands onComplete to the hide.
            Base_HideWindow(window.GetType(), true, onComplete, null);
        }

        public void DestroyWindow(BaseWindow window)
        {
            Base_DestroyWindow(window.GetType());
        }
    }
}
