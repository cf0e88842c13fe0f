/*
 * Gives views an internal Init entry that forwards to their overridable OnInit.
 */
using UnityEngine;

namespace Game.UI
{
    public abstract class BaseView : MonoBehaviour
    {
        internal void Init()
        {
            OnInit();
        }

        protected virtual void OnInit()
        {
            
        }
    }
}
