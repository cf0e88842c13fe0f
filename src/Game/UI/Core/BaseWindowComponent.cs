/*
 * Base for window-side MonoBehaviours. It caches the Canvas and GraphicRaycaster found on its own
 * GameObject and declares Unity message methods as virtual for subclasses.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI.Core
{
    public abstract class BaseWindowComponent : MonoBehaviour
    {
        protected Canvas m_PanelCanvas;
        protected GraphicRaycaster m_PanelRaycaster;

        public Canvas panelCanvas { get { return m_PanelCanvas; } }

        public GraphicRaycaster panelRaycaster { get { return m_PanelRaycaster; } }

        /// <summary>
        /// Can be called repeatedly, since it only looks up what is still null. A raycaster is
        /// found, or added if absent, only when a Canvas exists; an added one ignores reversed
        /// graphics and is blocked by no 2D or 3D objects.
        /// </summary>
        protected void CheckComponent()
        {
            //check panel canvas
            if (m_PanelCanvas == null)
            {
                m_PanelCanvas = this.gameObject.GetComponent<Canvas>();
                if (m_PanelCanvas == null)
                {
                    Debug.LogWarning(string.Format("can not find Canvas on window, window = {0}. you should add Canvas component on window's prefab and enable overrideSorting!", this.GetType().Name));
                }
            }

            if (m_PanelCanvas != null && m_PanelRaycaster == null)
            {
                m_PanelRaycaster = this.gameObject.GetComponent<GraphicRaycaster>();
                if (m_PanelRaycaster == null)
                {
                    m_PanelRaycaster = this.gameObject.AddComponent<GraphicRaycaster>();
                    m_PanelRaycaster.ignoreReversedGraphics = true;
                    m_PanelRaycaster.blockingObjects = GraphicRaycaster.BlockingObjects.None;
                }
            }
        }

        #region Life Cycle

        /// <summary>
        /// These are declared virtual so derived classes override them and chain through base
        /// instead of declaring new methods with the same names.
        /// </summary>
        protected virtual void Awake() { }

        protected virtual void Start() { }

        protected virtual void OnEnable() { }

        protected virtual void OnDisable() { }

        protected virtual void Update() { }

        protected virtual void LateUpdate() { }

        protected virtual void OnDestroy() { }

        #endregion
    }
}
