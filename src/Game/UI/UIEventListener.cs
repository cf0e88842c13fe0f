/*
 * Turns EventSystem pointer and drag callbacks on its GameObject into assignable delegates, each
 * given the object itself and the event data. Press and hover are each reported through one
 * delegate with a flag: true on down or enter, false on up or exit. The delegates are plain
 * fields, so assigning with = replaces any earlier handler.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Game.UI
{
    public class UIEventListener : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler,
        IPointerEnterHandler, IPointerExitHandler, IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        public System.Action<GameObject, PointerEventData> onClick;
        public System.Action<GameObject, bool, PointerEventData> onPress;
        public System.Action<GameObject, bool, PointerEventData> onHover;
        public System.Action<GameObject, PointerEventData> onBeginDrag;
        public System.Action<GameObject, PointerEventData> onEndDrag;
        public System.Action<GameObject, PointerEventData> onDrag;

        public void OnPointerClick(PointerEventData eventData)
        {
            onClick?.Invoke(gameObject, eventData);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            onPress?.Invoke(gameObject, true, eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            onPress?.Invoke(gameObject, false, eventData);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            onHover?.Invoke(gameObject, true, eventData);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            onHover?.Invoke(gameObject, false, eventData);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            onBeginDrag?.Invoke(gameObject, eventData);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            onEndDrag?.Invoke(gameObject, eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            onDrag?.Invoke(gameObject, eventData);
        }

        /// <summary>
        /// Returns the component already on the object or adds one, so several callers share the
        /// same delegates. A null object yields null.
        /// </summary>
        public static UIEventListener Get(GameObject go)
        {
            if (go != null)
            {
                UIEventListener listener = go.GetComponent<UIEventListener>();
                if (listener == null)
                {
                    listener = go.AddComponent<UIEventListener>();
                }

                return listener;
            }

            return null;
        }
    }
}
