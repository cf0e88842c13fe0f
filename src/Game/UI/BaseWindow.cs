/*
 * Base for UI windows, with internal hooks for init, show, hide and reset. Each hook calls the
 * window's own virtual method and then the matching method on every IWindowListener found beneath
 * it. A show runs BeforeShow, _Internal_OnShow and AfterShow in that order; a hide runs
 * BeforeHide, _Internal_OnHide and AfterHide. The lock flag is set at the start of each sequence
 * and cleared at its end, and clicks on buttons or the background mask are ignored while it is
 * set. Start wires every child Button to OnClickButton, and Close hides the window and then
 * destroys it through the manager.
 */
using System;
using System.Collections.Generic;
using Game.ObjPool;
using Game.UI.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game.UI
{
    public abstract class BaseWindow : BaseUITween
    {
        protected bool m_IsShown = false;
        protected bool m_IsLock = false;
        public int MinPanelDepth { get; internal set; }
        public UIWindowProperty WindowProperty => m_WindowProperty;
        protected UIWindowProperty m_WindowProperty = new UIWindowProperty();
        /// <summary>
        /// Filled in Init with every IWindowListener on this object or its children, inactive ones
        /// included. Each lifecycle hook calls them in list order.
        /// </summary>
        protected List<IWindowListener> m_WindowListenerList = new List<IWindowListener>();

        //遮罩物体
        protected Image m_BgMaskObj = null;

        #region 外部访问

        public bool IsShown => m_IsShown;

        public bool IsLock => m_IsLock;

        public bool HasColliderBg => m_BgMaskObj != null;

        /// <summary>
        /// The order matters. Listeners are collected and the window property filled before OnInit
        /// runs. Listeners get their window reference and OnWindowInit only after the window's own
        /// OnInit has finished.
        /// </summary>
        internal void Init()
        {
            MinPanelDepth = 1;
            CheckComponent();

            m_WindowListenerList.Clear();
            GetComponentsInChildren<IWindowListener>(true, m_WindowListenerList);

            OnInitProperty(ref m_WindowProperty);
            
            OnInit();

            for (int i = 0; i < m_WindowListenerList.Count; i++)
            {
                m_WindowListenerList[i].window = this;
                m_WindowListenerList[i].OnWindowInit();
            }
        }

        internal void InitEnd()
        {
            OnInitEnd();

            for (int i = 0; i < m_WindowListenerList.Count; i++)
            {
                m_WindowListenerList[i].OnWindowInitEnd();
            }
        }

        #endregion

        #region 基础方法

        protected abstract void OnInitProperty(ref UIWindowProperty property);
        
        protected override void Awake()
        {
            base.Awake();
            OnAwake();
        }

        protected override void Start()
        {
            base.Start();
            _RegisterBaseEvent();
            OnStart();
        }

        protected override void Update()
        {
            base.Update();
            OnUpdate();
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();
            OnLateUpdate();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            OnDestroyWindow();
        }

        /// <summary>
        /// Borrows the list from ListPool and pushes it back at the end. Buttons are gathered once
        /// in Start, inactive ones included, so buttons added later get no handler.
        /// </summary>
        private void _RegisterBaseEvent()
        {
            var btnList = ListPool<Button>.Pop();
            GetComponentsInChildren(true, btnList);

            for (int i = 0; i < btnList.Count; i++)
            {
                // Copied into a local on each iteration so that each listener closure keeps its
                // own button object.
                GameObject btnGo = btnList[i].gameObject;
                
                // 注册点击事件
                btnList[i].onClick.AddListener(delegate { _OnButtonClick(btnGo); });
            }
            
            ListPool<Button>.Push(btnList);
        }

        private void _OnButtonClick(GameObject go)
        {
            // 检查锁定状态
            if (m_IsLock)
            {
                return;
            }

            OnClickButton(go);
        }

        private void _OnClickBgMask(GameObject go, PointerEventData eventData)
        {
            // 检查锁定状态
            if (m_IsLock)
            {
                return;
            }

            OnClickBgMask();
        }

        #endregion

        #region 状态更新

        /// <summary>
        /// Marks the window shown and locked only after the hooks run, so clicks stay ignored until
        /// AfterShow clears the lock.
        /// </summary>
        internal void BeforeShow(UIWindowContextData showData)
        {
            OnBeforeShow(showData);

            for (int i = 0; i < m_WindowListenerList.Count; i++)
            {
                m_WindowListenerList[i].OnWindowBeforeShow(showData);
            }

            // 标记状态
            m_IsShown = true;
            m_IsLock = true;
        }

        internal void _Internal_OnShow(UIWindowContextData showData)
        {
            OnShow(showData);

            for (int i = 0; i < m_WindowListenerList.Count; i++)
            {
                m_WindowListenerList[i].OnWindowShow(showData);
            }
        }

        /// <summary>
        /// Releases the lock before the hooks run, so code in OnAfterShow already receives clicks.
        /// </summary>
        internal void AfterShow(UIWindowContextData showData)
        {
            m_IsLock = false;

            OnAfterShow(showData);

            for (int i = 0; i < m_WindowListenerList.Count; i++)
            {
                m_WindowListenerList[i].OnWindowAfterShow(showData);
            }
        }

        internal void BeforeHide(UIWindowContextData hideData)
        {
            OnBeforeHide(hideData);

            for (int i = 0; i < m_WindowListenerList.Count; i++)
            {
                m_WindowListenerList[i].OnWindowBeforeHide(hideData);
            }

            // 标记状态
            m_IsLock = true;
        }

        internal void _Internal_OnHide(UIWindowContextData hideData)
        {
            OnHide(hideData);

            for (int i = 0; i < m_WindowListenerList.Count; i++)
            {
                m_WindowListenerList[i].OnWindowHide(hideData);
            }
        }

        /// <summary>
        /// Clears both flags before the hooks run, so OnAfterHide sees the window as hidden and
        /// unlocked.
        /// </summary>
        internal void AfterHide(UIWindowContextData hideData)
        {
            m_IsShown = false;
            m_IsLock = false;

            OnAfterHide(hideData);

            for (int i = 0; i < m_WindowListenerList.Count; i++)
            {
                m_WindowListenerList[i].OnWindowAfterHide(hideData);
            }
        }

        /// <summary>
        /// Ignores a null mask. Destroys the Image of any earlier mask before storing the new one.
        /// The click handler assigned here replaces any earlier onClick on that object instead of
        /// adding to it.
        /// </summary>
        internal void AfterAddBgMask(GameObject bgMaskGo)
        {
            if (bgMaskGo != null)
            {
                // 移除原来对应的组件
                _RemoveColliderBg();

                m_BgMaskObj = bgMaskGo.GetComponent<Image>();
                UIEventListener.Get(bgMaskGo).onClick = _OnClickBgMask;

                OnAddBgMask(bgMaskGo);
            }
        }

        private void _RemoveColliderBg()
        {
            if (m_BgMaskObj != null)
            {
                // Destroys only the Image component, not the mask's GameObject.
                Destroy(m_BgMaskObj);
                m_BgMaskObj = null;
            }
        }

        #endregion

        #region 业务层

        protected virtual void OnInit()
        {
            
        }

        protected virtual void OnInitEnd()
        {
            
        }
        
        protected virtual void OnAddBgMask(GameObject go)
        {
        }

        protected virtual void OnBeforeShow(UIWindowContextData showData)
        {
        }
        // show动画后 需要根据上下文做一些初始化工作
        protected virtual void OnShow(UIWindowContextData showData)
        {
        }

        protected virtual void OnAfterShow(UIWindowContextData showData)
        {
        }
        protected virtual void OnBeforeHide(UIWindowContextData hideData)
        {
        }

        protected virtual void OnHide(UIWindowContextData hideData)
        {
        }

        protected virtual void OnAfterHide(UIWindowContextData hideData)
        {
        }

        protected virtual void OnClickButton(GameObject go)
        {
        }
        
        protected virtual void OnClickBgMask()
        {
        }

        protected virtual void OnResetWindow(UIWindowContextData data)
        {
        }

        #endregion

        #region Unity方法

        internal void ResetWindow(UIWindowContextData data)
        {
            OnResetWindow(data);

            for (int i = 0; i < m_WindowListenerList.Count; i++)
            {
                m_WindowListenerList[i].OnWindowReset(data);
            }
        }

        /// <summary>
        /// Checks Escape on every call. Unity reports the Android back button as Escape, which is
        /// how it reaches OnAndroidBackDown.
        /// </summary>
        internal void InputKeyUpdate()
        {
            // 检查窗体关闭
            if(Input.GetKeyDown(KeyCode.Escape))
            {
                OnAndroidBackDown();
            }

            OnInputKeyUpdate();
        }

        protected virtual void OnInputKeyUpdate()
        {
        }

        protected virtual void OnAndroidBackDown()
        {
        }

        protected virtual void OnAwake()
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnUpdate()
        {
        }

        protected virtual void OnLateUpdate()
        {
        }

        protected virtual void OnDestroyWindow()
        {
        }

        #endregion

        #region View的操作

        public void Hide()
        {
            Hide(true);
        }
        
        /// <summary>
        /// Does nothing when no UIManager exists. It uses InstanceNotAutoCreate, so a call during
        /// shutdown never creates a new manager.
        /// </summary>
        public void Hide(bool animate)
        {
            if (UIManager.InstanceNotAutoCreate != null)
            {
                UIManager.InstanceNotAutoCreate.HideWindow(this, animate);
            }
        }

        public void Hide(Action onComplete)
        {
            if (UIManager.InstanceNotAutoCreate != null)
            {
                UIManager.InstanceNotAutoCreate.HideWindow(this, onComplete);
            }
        }

        /// <summary>
        /// 窗体带动画的关闭
        /// </summary>
        public virtual void Close(bool animate = true)
        {
            
            // With animation, the window is destroyed only in the hide completion callback, which
            // checks for the manager again because it may be gone by then. Without animation it is
            // destroyed at once.
            if (UIManager.InstanceNotAutoCreate != null)
            {
                if (animate)
                {
                    UIManager.InstanceNotAutoCreate.HideWindow(this, () =>
                    {
                        if (UIManager.InstanceNotAutoCreate != null)
                        {
                            UIManager.InstanceNotAutoCreate.DestroyWindow(this);
                        }
                    });
                }
                else
                {
                    UIManager.InstanceNotAutoCreate.DestroyWindow(this);
                }
            }
        }

        /// <summary>
        /// Lock and UnLock set the same flag the show and hide sequences use, so a later show or
        /// hide overrides a manual lock.
        /// </summary>
        public void Lock()
        {
            m_IsLock = true;
        }

        public void UnLock()
        {
            m_IsLock = false;
        }
        #endregion

        private UIPoolSet _poolSet;

        /// <summary>
        /// Created on first access and rooted at this window's transform.
        /// </summary>
        protected UIPoolSet PoolSet
        {
            get
            {
                if (_poolSet == null)
                {
                    _poolSet = new UIPoolSet(transform);
                }

                return _poolSet;
            }
        }
    }
}
