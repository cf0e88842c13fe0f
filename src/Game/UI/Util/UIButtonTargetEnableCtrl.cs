/*
 * Switches between two Graphics by a boolean state. When the state is on, enableTarget's object is
 * activated and disableTarget's deactivated; when it is off, the reverse. A title Text also gets
 * the matching color. Code sets the state through IsTargetEnable. When CheckClick is on, clicks
 * toggle it through a UIEventListener, attached at Start or when CheckClick changes in play mode.
 * onStateChanged fires only for click toggles, not for changes made through the property.
 */
using System;
using Game.UI.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game.UI.Util
{
    /// <summary>
    /// 按钮状态控制，反过来控制目标组件切换隐藏与显示;
    /// 如果要点击切换状态，请挂在有按钮组件的物体上
    /// </summary>
    public class UIButtonTargetEnableCtrl : MonoBehaviour
    {
        public Graphic enableTarget;
        public Graphic disableTarget;
        public TitleInfo titleInfo;

        /// <summary>
        /// This is the serialized initial state. Start does not call CheckState, so targets and
        /// title keep their editor setup until the state first changes.
        /// </summary>
        [SerializeField]
        private bool m_IsEnable = false;    //state 状态不代表激活后就是显示的
        [SerializeField]
        private bool m_CheckClick = false;
        private UIEventListener m_EventListener;

        /// <summary>
        /// The class is serializable, so its fields are edited inline in the inspector. Apply does
        /// nothing without a label.
        /// </summary>
        [Serializable]
        public class TitleInfo
        {
            public Text titleLabel;
            public Color enableTextColor = Color.white;
            public Color disableTextColor = Color.white;

            public void Apply(bool isEnable)
            {
                if (titleLabel != null)
                {
                    titleLabel.color = isEnable ? enableTextColor : disableTextColor;
                }
            }
        }

        public bool IsTargetEnable
        {
            get
            {
                return m_IsEnable;
            }
            set
            {
                // Setting the current value again does nothing, so it cannot be used to refresh
                // the visuals.
                if (value != m_IsEnable)
                {
                    m_IsEnable = value;
                    CheckState(false);
                }
            }
        }

        public bool CheckClick
        {
            get
            {
                return m_CheckClick;
            }
            set
            {
                // Toggling this at runtime adds or removes the click listener right away through
                // ResetClickCheck.
                if (value != m_CheckClick)
                {
                    m_CheckClick = value;
                    ResetClickCheck();
                }
            }
        }

        public delegate void StateChangedDelegate(bool isEnable);
        public StateChangedDelegate onStateChanged = null;

        private void Start()
        {
            ResetClickCheck();
        }

        private void _OnClick(GameObject go, PointerEventData eventData)
        {
            // A click that arrives while CheckClick is off is ignored.
            if (m_CheckClick)
            {
                CheckState(true);   //只有点击生效时，调用事件
            }
        }

        private void CheckState(bool changeState)
        {
            //点击切换状态
            if (changeState)
            {
                // Only clicks flip the state; property changes set it before calling in.
                m_IsEnable = !m_IsEnable;
            }

            if (m_IsEnable)
            {
                if (enableTarget != null)
                {
                    enableTarget.gameObject.SetActive(true);
                }
                if (disableTarget != null)
                {
                    disableTarget.gameObject.SetActive(false);
                }

                if (titleInfo != null)
                {
                    titleInfo.Apply(true);
                }
            }
            else
            {
                if (enableTarget != null)
                {
                    enableTarget.gameObject.SetActive(false);
                }
                if (disableTarget != null)
                {
                    disableTarget.gameObject.SetActive(true);
                }

                if (titleInfo != null)
                {
                    titleInfo.Apply(false);
                }
            }

            //必须加changeState进行判断, 不然修改IsTargetEnable的值时，会递归调用
            if (changeState && onStateChanged != null)
            {
                onStateChanged(m_IsEnable);
            }
        }

        private void ResetClickCheck()
        {
            // In edit mode no listener is added or removed. The setter can then change the flag
            // without side effects.
            if (!Application.isPlaying)
            {
                return;
            }

            if (m_CheckClick)
            {
                // The null check keeps _OnClick from being subscribed twice.
                if (m_EventListener == null)
                {
                    m_EventListener = UIEventListener.Get(gameObject);
                    m_EventListener.onClick += _OnClick;
                }
            }
            else
            {
                if (m_EventListener != null)
                {
                    // The listener component itself is destroyed, not just unsubscribed.
                    GameObject.Destroy(m_EventListener);
                    m_EventListener = null;
                }
            }
        }
    }
}
