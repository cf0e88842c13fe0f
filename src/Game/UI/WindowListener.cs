/*
 * Base component for screen lifecycle events. Every hook is an empty virtual method, so a subclass
 * overrides only the stages it needs. Show and hide each have before, main and after hooks that
 * receive the context data for that transition, and the window property links the listener to its
 * screen.
 */
using UnityEngine;

namespace Game.UI
{
    public abstract class WindowListener : MonoBehaviour, IWindowListener
    {
        #region IWindowLifeTimeEvent Methods

        public virtual void OnWindowInit() { }
        public virtual void OnWindowInitEnd() { }
        public virtual void OnWindowBeforeShow(UIWindowContextData showData) { }
        public virtual void OnWindowShow(UIWindowContextData showData) { }
        public virtual void OnWindowAfterShow(UIWindowContextData showData) { }
        public virtual void OnWindowBeforeHide(UIWindowContextData hideData) { }
        public virtual void OnWindowHide(UIWindowContextData hideData) { }
        public virtual void OnWindowAfterHide(UIWindowContextData hideData) { }
        public virtual void OnWindowReset(UIWindowContextData data) { }
        #endregion

        #region IWindowSetter Methods

        /// <summary>
        /// Gets or sets the window.
        /// </summary>
        /// <value>The window.</value>
        public BaseWindow window { get; set; }
        #endregion
    }
}
