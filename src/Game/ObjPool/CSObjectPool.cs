/*
 * Recycles reference-type objects on a stack. Pop hands back the most recently pushed object, or
 * builds a new one when the stack is empty, and then runs the optional pop callback. Push runs the
 * optional push callback before stacking the object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.ObjPool
{
    /// <summary>
    /// C#类池管理
    /// </summary>
    public class CSObjectPool<T> where T : class, new()
    {
        private Action<T> m_OnPop;
        private Action<T> m_OnPush;

        private Stack<T> m_ObjStack = new Stack<T>();

        public CSObjectPool(Action<T> onPop, Action<T> onPush)
        {
            m_OnPop = onPop;
            m_OnPush = onPush;
        }

        public T Pop()
        {
            T obj = null;
            // An empty stack is not an error; a fresh instance is built through the parameterless
            // constructor that the new() constraint requires.
            if (m_ObjStack.Count == 0)
            {
                obj = new T();
            }
            else
            {
                obj = m_ObjStack.Pop();
            }

            // The pop callback runs on fresh and reused objects alike.
            if (obj != null && m_OnPop != null)
            {
                m_OnPop(obj);
            }

            return obj;
        }

        public void Push(T obj)
        {
            if (obj == null)
            {
                return;
            }

            //重复回收
            if (m_ObjStack.Count > 0 && m_ObjStack.Peek() == obj)
            {
                // The duplicate check looks only at the top of the stack. It catches an object
                // pushed twice in a row, but not one that sits deeper in the stack.
                Debug.LogError("CSObjectPool error. Trying to push object that is already in the pool, obj = " + obj);
                return;
            }

            // The push callback runs before stacking. This is where the collection pools clear
            // their contents.
            if (m_OnPush != null)
            {
                m_OnPush(obj);
            }
            m_ObjStack.Push(obj);
        }
    }
}
