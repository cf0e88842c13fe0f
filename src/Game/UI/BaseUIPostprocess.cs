/*
 * Hooks a component into the UI camera's postprocess callback while it is enabled and hands each
 * render texture to the subclass's OnPostprocessing. The camera is looked up from UIManager once
 * and cached. Subscribing in OnEnable and unsubscribing in OnDisable keeps repeated enable cycles
 * from adding duplicate handlers.
 */
using UnityEngine;

namespace Game.UI
{
    public abstract class BaseUIPostprocess : MonoBehaviour
    {
        protected abstract void OnPostprocessing(RenderTexture inoutRT);

        private UICamera m_uiCamera;
        
        protected virtual void Awake()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnEnable()
        {
            if (m_uiCamera == null)
            {
                m_uiCamera = UIManager.Instance.uiCamera;
            }

            if (m_uiCamera != null)
            {
                m_uiCamera.onPostprocessCallback += OnPostprocessCallback;
            }
        }

        protected virtual void OnDisable()
        {
            if (m_uiCamera != null)
            {
                m_uiCamera.onPostprocessCallback -= OnPostprocessCallback;
            }
        }

        protected virtual void OnDestroy()
        {
        }
        
        private void OnPostprocessCallback(RenderTexture rt)
        {
            OnPostprocessing(rt);
        }
    }
}
