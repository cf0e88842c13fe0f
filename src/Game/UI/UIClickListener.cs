/*
 * Forwards pointer clicks on its GameObject to the onClick delegate, passing the object and the
 * event data.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Game.UI
{
    //添加到按钮的的侦听
    public class UIClickListener : MonoBehaviour, IPointerClickHandler
    {
        public System.Action<GameObject, PointerEventData> onClick;

        public void OnPointerClick(PointerEventData eventData)
        {
            onClick?.Invoke(gameObject, eventData);
        }

        /// <summary>
        /// Reuses a listener already on the object, so all handlers set through it share one
        /// component. A null object returns null.
        /// </summary>
        public static UIClickListener Get(GameObject go)
        {
            if (go != null)
            {
                UIClickListener listener = go.GetComponent<UIClickListener>();
                if (listener == null)
                {
                    listener = go.AddComponent<UIClickListener>();
                }

                return listener;
            }

            return null;
        }
    }
}
