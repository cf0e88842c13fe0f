/*
 * Carries named values and named callbacks to a screen when it is shown or hidden, along with a
 * name and one untyped payload. Both dictionaries are created only on the first write, so reads,
 * removals and enumeration first check for null and then return null, false or nothing. Null or
 * empty keys are ignored everywhere, and writing a key that already exists replaces its entry
 * instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Game.UI
{
    public class UIWindowContextData : IEnumerable<KeyValuePair<string, object>>
    {
        private Dictionary<string, object> m_DicDatas;
        private Dictionary<string, Action> m_DicActions;

        public string name { get; private set; }
        public object data { get; set; }
        public object this[string key]
        {
            get
            {
                if (m_DicDatas == null || string.IsNullOrEmpty(key)) return null;

                object value = null;
                if (m_DicDatas.TryGetValue(key, out value)) return value;

                return null;
            }
            set
            {
                // Dictionary rejects a null key, so such writes are dropped silently here, and
                // empty keys are dropped too.
                if (string.IsNullOrEmpty(key)) return;
                if (m_DicDatas == null) m_DicDatas = new Dictionary<string, object>();

                // Writing an existing key replaces its value, so the last write wins.
                if (m_DicDatas.ContainsKey(key))
                    m_DicDatas[key] = value;
                else
                    m_DicDatas.Add(key, value);
            }
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            if (m_DicDatas == null) yield break;

            foreach (var item in m_DicDatas)
                yield return item;
        }

        /// <summary>
        /// The non-generic path returns the dictionary's own enumerator, which yields the same
        /// pairs boxed; when nothing has been stored, it falls back to the empty generic iterator.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            if (m_DicDatas == null) return GetEnumerator();
            return m_DicDatas.GetEnumerator();
        }

        public UIWindowContextData() : this(null) { }
        public UIWindowContextData(string dataName) : this(dataName, null) { }
        public UIWindowContextData(string dataName, object data) : this(dataName, data, null) { }
        public UIWindowContextData(string dataName, object data, Dictionary<string, object> dataDic)
        {
            this.name = dataName;
            this.data = data;

            // A null or empty dictionary leaves the store unallocated; otherwise each pair goes
            // through the indexer, so null or empty keys are skipped.
            if (dataDic == null || dataDic.Count <= 0) return;

            foreach (var item in dataDic)
                this[item.Key] = item.Value;
        }

        public void Add(string key, object value) { this[key] = value; }

        public void Remove(string key)
        {
            if (m_DicDatas == null || string.IsNullOrEmpty(key)) return;
            if (!m_DicDatas.ContainsKey(key)) return;

            m_DicDatas.Remove(key);
        }

        public bool ContainsKey(string key)
        {
            if (m_DicDatas == null || string.IsNullOrEmpty(key)) return false;
            return m_DicDatas.ContainsKey(key);
        }

        public void AddAction(string key, Action action)
        {
            // A null action is not stored, so passing null cannot clear a key; RemoveAction does
            // that.
            if (string.IsNullOrEmpty(key) || action == null) return;
            if (m_DicActions == null) m_DicActions = new Dictionary<string, Action>();

            if (m_DicActions.ContainsKey(key))
                m_DicActions[key] = action;
            else
                m_DicActions.Add(key, action);
        }

        public void RemoveAction(string key)
        {
            if (m_DicActions == null || string.IsNullOrEmpty(key)) return;
            if (!m_DicActions.ContainsKey(key)) return;

            m_DicActions.Remove(key);
        }

        public bool ContainsActionKey(string key)
        {
            if (m_DicActions == null || string.IsNullOrEmpty(key)) return false;
            return m_DicActions.ContainsKey(key);
        }

        /// <summary>
        /// Returns null both for a missing key and when no action was ever added, so callers must
        /// null-check before invoking.
        /// </summary>
        public Action GetAction(string key)
        {
            if (m_DicActions == null || string.IsNullOrEmpty(key)) return null;

            Action a = null;
            if (m_DicActions.TryGetValue(key, out a)) return a;

            return null;
        }
    }
}
