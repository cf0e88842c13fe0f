/*
 * Reports pointer down and up on its GameObject through one onPress delegate, with true for down
 * and false for up.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Game.UI
{
    // 添加到按钮的侦听
    // 按下按钮松开按钮
    public class UIPressListener : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public System.Action<GameObject, bool, PointerEventData> onPress;

        public void OnPointerDown(PointerEventData eventData)
        {
            onPress?.Invoke(gameObject, true, eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            onPress?.Invoke(gameObject, false, eventData);
        }

        /// <summary>
        /// Adds the listener only when the object has none, so repeated Get calls return the same
        /// component and the same onPress field. A null object gives null.
        /// </summary>
        public static UIPressListener Get(GameObject go)
        {
            if (go != null)
            {
                UIPressListener listener = go.GetComponent<UIPressListener>();
                if (listener == null)
                {
                    listener = go.AddComponent<UIPressListener>();
                }

                return listener;
            }

            return null;
        }
    }
}
