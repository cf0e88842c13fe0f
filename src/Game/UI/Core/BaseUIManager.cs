/*
 * Manages UI windows for a singleton manager subclass. Each window type is loaded once from a
 * prefab and cached, then shown, hidden and destroyed through the Base_ methods. Two dictionaries
 * keyed by a per-type id hold the shared state: one holds every created window and the other the
 * subset currently shown. Showing goes through PrepareToShowWindow, which creates the window on
 * first use and restacks its depth and background mask before the show hooks run. Every change to
 * the shown set marks the cached top window stale, and Update reads that cache each frame to
 * forward key input to the focused window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI.Core
{
    /// <summary>
    /// Subclasses supply, for each window type, the transform that windows of that type are
    /// parented under and the lowest depth they may take.
    /// </summary>
    public abstract class BaseUIManager<T> : UnitySingleton<T> where T : BaseUIManager<T>
    {
        protected abstract Transform GetTargetWindowRoot(UIWindowType windowType);

        /// <summary>
        /// Lower bound for the depth computed in AdjustWindowDepth.
        /// </summary>
        protected abstract int GetTargetWindowBaseDepth(UIWindowType windowType);

        /// <summary>
        /// Raised synchronously once a show has been applied, before any enter animation has
        /// finished.
        /// </summary>
        public event Action<BaseWindow> onWindowShowImmediate;

        /// <summary>
        /// Raised when Base_HideWindow applies a hide, before any exit animation has finished;
        /// Base_HideAllWindow does not raise it.
        /// </summary>
        public event Action<BaseWindow> onWindowHideImmediate;

        /// <summary>
        /// Raised just before the window's GameObject is detached and destroyed, while the window
        /// can still be used.
        /// </summary>
        public event Action<BaseWindow> onWindowDestroyImmediate;

        /// <summary>
        /// Every created window, keyed by its type's hash, so one instance per type is held;
        /// Dictionary.Add throws if a second window of the same type is added.
        /// </summary>
        protected Dictionary<int, BaseWindow> m_AllWindowsDic = new Dictionary<int, BaseWindow>();

        /// <summary>
        /// Entries are added as soon as a show starts and removed as soon as a hide starts, even
        /// while an animation is still running.
        /// </summary>
        protected Dictionary<int, BaseWindow> m_ShownWindowsDic = new Dictionary<int, BaseWindow>();

        /// <summary>
        /// Cache for Base_GetCurrentTopWindow. The flag starts true so the first query scans, and
        /// MarkTopWindowDirty resets both fields whenever the shown set changes.
        /// </summary>
        private bool m_CheckTopWindowFlag = true;

        private BaseWindow m_TopWindowCache;

        /// <summary>
        /// Each frame, key input goes only to the current focus window; when no shown window is
        /// eligible, no window gets input.
        /// </summary>
        protected virtual void Update()
        {
            //input keys check
            BaseWindow currentWin = Base_GetCurrentFocusWindow();
            if (currentWin != null)
            {
                currentWin.InputKeyUpdate();
            }
        }

        /// <summary>
        /// Only forgets the windows; their GameObjects are not destroyed here.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            m_ShownWindowsDic.Clear();
            m_AllWindowsDic.Clear();
        }

        #region Core Methods

        /// <summary>
        /// Windows are identified by their exact runtime type, so a lookup by a base type does not
        /// find a derived window.
        /// </summary>
        private int GenerateWindowId(Type type)
        {
            return type.GetHashCode();
        }

        /// <summary>
        /// Called once per created window from EndInitWindow; a null window is ignored.
        /// </summary>
        protected void AddWindow(BaseWindow window)
        {
            if (window != null)
            {
                m_AllWindowsDic.Add(GenerateWindowId(window.GetType()), window);
            }
        }

        /// <summary>
        /// Base_ShowWindow calls this only after PrepareToShowWindow has found the window not
        /// shown, so Add does not meet a duplicate key on that path.
        /// </summary>
        protected void AddShownWindow(BaseWindow shownWindow)
        {
            if (shownWindow != null)
            {
                m_ShownWindowsDic.Add(GenerateWindowId(shownWindow.GetType()), shownWindow);
            }
        }

        /// <summary>
        /// Returns the cached window or null; it never creates one.
        /// </summary>
        protected BaseWindow Base_GetWindow(Type type)
        {
            BaseWindow win = null;
            if (m_AllWindowsDic.TryGetValue(GenerateWindowId(type), out win))
            {
                return win;
            }
            return null;
        }

        /// <summary>
        /// Returns a copy, so callers can hide windows while iterating it; returns null, not an
        /// empty array, when nothing is shown.
        /// </summary>
        protected BaseWindow[] Base_GetAllShownWindows()
        {
            if (m_ShownWindowsDic.Count > 0)
            {
                BaseWindow[] wins = new BaseWindow[m_ShownWindowsDic.Count];
                m_ShownWindowsDic.Values.CopyTo(wins, 0);
                return wins;
            }
            return null;
        }

        #endregion

        #region Manager Base Methonds

        /// <summary>
        /// Creates and places a window ahead of time without showing it: it gets its depth and
        /// mask, is made inactive and is not entered in the shown set. A window that is already
        /// shown or locked is returned as is and left active.
        /// </summary>
        protected BaseWindow Base_PreLoadWindow(Type type)
        {
            BaseWindow win = null;
            if (PrepareToShowWindow(type, out win) && win != null)
            {
                win.gameObject.SetActive(false);
            }
            return win;
        }

        /// <summary>
        /// The window is returned even when nothing was done: an already shown or locked window
        /// comes back without hooks, events or onComplete. Otherwise the hooks run in the order
        /// BeforeShow, activation, _Internal_OnShow, AfterShow.
        /// </summary>
        protected BaseWindow Base_ShowWindow(Type type, bool animate, Action onComplete, UIWindowContextData showData)
        {
            BaseWindow win = null;
            if (PrepareToShowWindow(type, out win) && win != null)
            {
                win.BeforeShow(showData);

                win.gameObject.SetActive(true);

                win._Internal_OnShow(showData);

                bool finished = false;
                // With animate on a window that implements IWindowAnimation, AfterShow and
                // onComplete move into the animation callback; finished then means completion was
                // handed off, not that it has run.
                if (animate)
                {
                    IWindowAnimation iAnimWin = win as IWindowAnimation;
                    if (iAnimWin != null)
                    {
                        iAnimWin.EnterAnimation(showData, () =>
                        {
                            win.AfterShow(showData);
                            if (onComplete != null)
                            {
                                onComplete();
                            }
                        });
                        finished = true;
                    }
                }
                if (!finished)
                {
                    win.AfterShow(showData);
                }

                // The window counts as shown and the top window is recomputed at once, so it can
                // take focus during its enter animation.
                AddShownWindow(win);
                MarkTopWindowDirty();

                if (!finished && onComplete != null)
                {
                    onComplete();
                }
                if (onWindowShowImmediate != null)
                {
                    onWindowShowImmediate(win);
                }
            }
            return win;
        }

        /// <summary>
        /// Mirrors Base_ShowWindow; nothing happens when the window is not shown or is locked.
        /// </summary>
        protected void Base_HideWindow(Type type, bool animate, Action onComplete, UIWindowContextData hideData)
        {
            BaseWindow win = null;
            if (PrepareToHideWindow(type, out win) && win != null)
            {
                win.BeforeHide(hideData);

                bool finished = false;
                if (animate)
                {
                    IWindowAnimation iAnimWin = win as IWindowAnimation;
                    if (iAnimWin != null)
                    {
                        // _Internal_OnHide and deactivation wait for the exit animation, so the
                        // window stays visible while the animation plays.
                        iAnimWin.ExitAnimation(hideData, () =>
                        {
                            win._Internal_OnHide(hideData);
                            win.gameObject.SetActive(false);
                            win.AfterHide(hideData);

                            if (onComplete != null)
                            {
                                onComplete();
                            }
                        });
                        finished = true;
                    }
                }
                if (!finished)
                {
                    win._Internal_OnHide(hideData);
                    win.gameObject.SetActive(false);
                    win.AfterHide(hideData);
                }

                // The entry is removed at once even when an exit animation is pending, so a show
                // call made during that animation is not treated as a repeat.
                m_ShownWindowsDic.Remove(GenerateWindowId(type));
                MarkTopWindowDirty();

                if (!finished && onComplete != null)
                {
                    onComplete();
                }
                if (onWindowHideImmediate != null)
                {
                    onWindowHideImmediate(win);
                }
            }
        }

        /// <summary>
        /// Hides synchronously with no animation, null context data and no onWindowHideImmediate
        /// event, and skips Fixed windows unless includeFixed is true. Lock state is not checked
        /// here.
        /// </summary>
        protected void Base_HideAllWindow(bool includeFixed)
        {
            if (m_ShownWindowsDic.Count > 0)
            {
                // Keys are collected and removed after the loop because removing from a Dictionary
                // while enumerating it throws.
                List<int> ids = new List<int>();
                foreach (KeyValuePair<int, BaseWindow> kv in m_ShownWindowsDic)
                {
                    BaseWindow win = kv.Value;
                    int winId = kv.Key;

                    if (win != null)
                    {
                        if (includeFixed || win.WindowProperty.windowType != UIWindowType.Fixed)
                        {
                            win.BeforeHide(null);

                            win._Internal_OnHide(null);

                            win.gameObject.SetActive(false);

                            win.AfterHide(null);

                            ids.Add(winId);
                        }
                    }
                    else
                    {
                        // Entries whose window is null are dropped from the shown set as well.
                        ids.Add(winId);
                    }
                }

                for (int i = 0; i < ids.Count; i++)
                {
                    m_ShownWindowsDic.Remove(ids[i]);
                }
                ids.Clear();
                MarkTopWindowDirty();
            }
        }

        /// <summary>
        /// Removes the window from both sets before raising the event, so handlers no longer see it
        /// as shown. No hide hooks are called.
        /// </summary>
        protected void Base_DestroyWindow(Type type)
        {
            BaseWindow win = Base_GetWindow(type);
            if (win == null)
            {
                Debug.Log(string.Format("the window is not exist, can't destroy it! window = {0}", type.Name));
                return;
            }

            int winId = GenerateWindowId(type);
            if (_IsWindowShown(winId))
            {
                m_ShownWindowsDic.Remove(winId);
            }
            m_AllWindowsDic.Remove(winId);
            MarkTopWindowDirty();

            if (onWindowDestroyImmediate != null)
            {
                onWindowDestroyImmediate(win);
            }

            // Destroy takes effect only at the end of the frame, so the object is detached first
            // to leave its window root at once.
            win.transform.SetParent(null, false);
            GameObject.Destroy(win.gameObject);
        }

        /// <summary>
        /// Destroys every window except those whose WindowProperty.dontDestroy is set; null entries
        /// are simply dropped.
        /// </summary>
        protected void Base_DestroyAllWindow()
        {
            if (m_AllWindowsDic.Count > 0)
            {
                // Removal is staged in lists because the dictionaries cannot change while
                // m_AllWindowsDic is being enumerated. The events fire only after both sets are
                // updated.
                List<int> destroyIds = new List<int>();
                List<BaseWindow> destroyWins = new List<BaseWindow>();

                foreach (KeyValuePair<int, BaseWindow> kv in m_AllWindowsDic)
                {
                    BaseWindow win = kv.Value;
                    if (win != null && !win.WindowProperty.dontDestroy)
                    {
                        destroyIds.Add(kv.Key);
                        destroyWins.Add(win);
                    }
                    else if (win == null)
                    {
                        destroyIds.Add(kv.Key);
                    }
                }

                for (int i = 0; i < destroyIds.Count; i++)
                {
                    m_AllWindowsDic.Remove(destroyIds[i]);
                    if (m_ShownWindowsDic.ContainsKey(destroyIds[i]))
                    {
                        m_ShownWindowsDic.Remove(destroyIds[i]);
                    }
                }

                MarkTopWindowDirty();

                for (int i = 0; i < destroyWins.Count; i++)
                {
                    if (onWindowDestroyImmediate != null)
                    {
                        onWindowDestroyImmediate(destroyWins[i]);
                    }
                    destroyWins[i].transform.SetParent(null, false);
                    GameObject.Destroy(destroyWins[i].gameObject);
                }
            }
        }

        /// <summary>
        /// Calls ResetWindow on a created window whether or not it is shown; if the window was
        /// never created it only logs and returns.
        /// </summary>
        protected void Base_ResetWindow(Type type, UIWindowContextData data = null)
        {
            BaseWindow win = Base_GetWindow(type);
            if (win == null)
            {
                Debug.Log(string.Format("the window is not exist, can't reset it! window = {0}", type.Name));
                return;
            }
            win.ResetWindow(data);
        }

        #endregion

        #region Inner Show/Hide Methods

        /// <summary>
        /// Returns true only when the caller should run the show sequence: the window exists or was
        /// just created, is not shown and is not locked. On false, win holds the existing window in
        /// the shown or locked cases and null when creation failed.
        /// </summary>
        private bool PrepareToShowWindow(Type type, out BaseWindow win)
        {
            win = null;
            if (_IsWindowShown(type))
            {
                win = Base_GetWindow(type);
                return false;
            }

            BaseWindow target = Base_GetWindow(type);
            if (target == null)
            {
                // CreateWindow already parents and caches a new window, so only the show
                // properties are left to apply below.
                target = CreateWindow(type);
                if (target == null)
                {
                    Debug.LogError(string.Format("CreateWindow() failed! windowPath = {0}", type.Name));
                    return false;
                }
            }
            else if (target.IsLock)
            {
                win = target;
                return false;
            }

            // Depth and mask are applied on every show, so a window shown again is restacked from
            // the current contents of its root.
            ApplyWindowShowProperty(target);
            win = target;

            return true;
        }

        protected void ApplyWindowShowProperty(BaseWindow window)
        {
            AdjustWindowDepth(window);
            AddColliderBgForWindow(window);
        }

        /// <summary>
        /// Returns true only for a shown, unlocked window. When the window is not shown, win is
        /// whatever the cache holds, which may be null.
        /// </summary>
        private bool PrepareToHideWindow(Type type, out BaseWindow win)
        {
            win = null;
            if (!_IsWindowShown(type))
            {
                win = Base_GetWindow(type);
                return false;
            }

            BaseWindow target = Base_GetWindow(type);
            if (target != null && target.IsLock)
            {
                win = target;
                return false;
            }

            win = target;
            return true;
        }

        #endregion

        #region Create/Init Methods

        /// <summary>
        /// Loads the prefab at "UIPrefabs/" plus the type's simple name, e.g. UIPrefabs/LoginWindow
        /// for a class LoginWindow. It then instantiates it, makes sure the type is attached as a
        /// component, and runs Init, parenting, caching and InitEnd in that order.
        /// </summary>
        private BaseWindow CreateWindow(Type type)
        {
            //load prefab
            string prefabPath = GetPrefabPath(type);
            GameObject prefabAsset = LoadPrefab(prefabPath);
            if (prefabAsset == null)
            {
                Debug.LogError(string.Format("Loaded window prefab is null! window = {0}, prefabPath = {1}", type.Name, prefabPath));
                return null;
            }

            //instantiate
            GameObject obj = GameObject.Instantiate(prefabAsset);

            //find or add componemt
            BaseWindow win = GetOrBindScript(type, obj);
            if (win != null)
            {
                BeginInitWindow(win);

                EndInitWindow(win, false);

                return win;
            }
            return null;
        }

        /// <summary>
        /// If the component found or added is not a BaseWindow, the result is null, and
        /// CreateWindow then returns null.
        /// </summary>
        private BaseWindow GetOrBindScript(Type type, GameObject uiObject)
        {
            return UITools.GetOrAddComponent(uiObject, type) as BaseWindow;
        }

        /// <summary>
        /// Init runs here, before the window is parented under its root and cached in
        /// EndInitWindow, which then calls InitEnd.
        /// </summary>
        protected void BeginInitWindow(BaseWindow window)
        {
            if (window != null)
            {
                //initialize start
                window.Init();
            }
        }

        /// <summary>
        /// isExistOnInit is passed inverted to UITools.AddChildToTarget; CreateWindow passes false,
        /// so that call passes true.
        /// </summary>
        protected void EndInitWindow(BaseWindow window, bool isExistOnInit = false)
        {
            if (window != null)
            {
                //add window child transform
                UITools.AddChildToTarget(GetTargetWindowRoot(window.WindowProperty.windowType), window.transform, !isExistOnInit, false);

                //add cached window
                AddWindow(window);

                //initialize end
                window.InitEnd();
            }
        }

        private string GetPrefabPath(Type classType)
        {
            return "UIPrefabs/" + classType.Name;
        }

        /// <summary>
        /// Virtual, so subclasses can load prefabs another way; Resources.Load returns null when
        /// nothing is at the path, and CreateWindow then logs and fails.
        /// </summary>
        protected virtual GameObject LoadPrefab(string prefabPath)
        {
            return Resources.Load<GameObject>(prefabPath);
        }

        #endregion

        #region Reorder Depth For Window

        private void AdjustWindowDepth(BaseWindow window)
        {
            if (window != null)
            {
                UIWindowType wType = window.WindowProperty.windowType;
                Transform windowRoot = GetTargetWindowRoot(wType);
                if (windowRoot != null)
                {
                    // Example: with baseDepth 100, a root whose deepest panel is at 120 gives 121,
                    // while a root whose deepest panel is at 40 gives 41, which is raised to 100.
                    int baseDepth = GetTargetWindowBaseDepth(wType);
                    //原来的计算方式，当前窗口的BaseDepth=原窗口树下所有子对象的最大深度+1
                    //现在重写计算方式为min（BaseDepth~int.max)>baseDepth为了保持所有层级窗口，当
                    //销毁窗口后，待打开窗口的深度低于当前窗口而导致窗口显示异常
                    int minPanelDepth = Mathf.Clamp(UITools.GetTargetMaxPanelDepth(windowRoot.gameObject, false) + 1, baseDepth, int.MaxValue);
                    // Panels are rewritten only when the depth changed. MinPanelDepth is the value
                    // Base_GetCurrentTopWindow compares.
                    if (window.MinPanelDepth != minPanelDepth)
                    {
                        UITools.SetTargetMinPanelDepth(window.gameObject, minPanelDepth);
                        window.MinPanelDepth = minPanelDepth;
                    }
                }
            }
        }

        #endregion

        #region Add Collider On Window Child

        /// <summary>
        /// Adds the background mask at most once per window: it is skipped when one already exists
        /// or the mode is Off. Normal passes true and Black passes false as the helper's second
        /// argument.
        /// </summary>
        private void AddColliderBgForWindow(BaseWindow window)
        {
            if (window != null)
            {
                if (window.HasColliderBg)
                {
                    return;
                }

                UIWindowProperty wProperty = window.WindowProperty;
                if (wProperty.bgMaskMode == UIWindowBgMaskMode.Off)
                {
                    return;
                }

                GameObject bgObj = null;
                bool isAddNotReturn = false;
                if (wProperty.bgMaskMode == UIWindowBgMaskMode.Normal)
                {
                    bgObj = UITools.AddBgColliderToTarget(window.gameObject, true, out isAddNotReturn, wProperty.bgMaskAlpha);
                }
                else if (wProperty.bgMaskMode == UIWindowBgMaskMode.Black)
                {
                    bgObj = UITools.AddBgColliderToTarget(window.gameObject, false, out isAddNotReturn, wProperty.bgMaskAlpha);
                }

                if (bgObj == null)
                {
                    Debug.LogError(string.Format("AddColliderBgForWindow() failed! window = {0}", window.GetType().Name));
                    return;
                }

                // The window is notified through AfterAddBgMask only when the helper sets its out
                // flag.
                if (isAddNotReturn)
                {
                    window.AfterAddBgMask(bgObj);
                }
            }
        }

        #endregion

        #region Status Check

        protected bool _IsWindowShown(Type type)
        {
            return _IsWindowShown(GenerateWindowId(type));
        }

        protected bool _IsWindowShown(int id)
        {
            return m_ShownWindowsDic.ContainsKey(id);
        }

        #endregion

        #region Top Panel/Focus Methods

        /// <summary>
        /// Called after every change to the shown set, so the next query rescans.
        /// </summary>
        private void MarkTopWindowDirty()
        {
            m_CheckTopWindowFlag = true;
            m_TopWindowCache = null;
        }

        /// <summary>
        /// Picks, among shown windows that allow becoming top, the one with the highest
        /// MinPanelDepth; on a tie the first one enumerated stays. The result, including null, is
        /// cached until the next MarkTopWindowDirty, so depth changes made outside the shown-set
        /// changes are not seen until then.
        /// </summary>
        protected BaseWindow Base_GetCurrentTopWindow()
        {
            if (!m_CheckTopWindowFlag)
            {
                return m_TopWindowCache;
            }

            BaseWindow win = null;
            if (m_ShownWindowsDic.Count > 0)
            {
                foreach (KeyValuePair<int, BaseWindow> kv in m_ShownWindowsDic)
                {
                    BaseWindow shownWin = kv.Value;
                    if (shownWin.WindowProperty.allowBecomeTopWindow)
                    {
                        if (win == null || shownWin.MinPanelDepth > win.MinPanelDepth)
                        {
                            win = shownWin;
                        }
                    }
                }
            }
            m_TopWindowCache = win;
            m_CheckTopWindowFlag = false;

            return win;
        }

        /// <summary>
        /// Update uses this to choose which window gets key input; it is currently the same as the
        /// top window.
        /// </summary>
        protected BaseWindow Base_GetCurrentFocusWindow()
        {
            return Base_GetCurrentTopWindow();
        }

        #endregion
    }
}
