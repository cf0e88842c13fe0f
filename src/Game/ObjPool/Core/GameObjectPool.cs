/*
 * Uses the same idle/using scheme as the generic pool but holds bare GameObjects: there is no
 * component lookup and no spawn or unspawn callback, so activation alone marks an object as out.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Game.ObjPool.Core
{
    public class ObjectPool
	{
		GameObject m_Prefab;
		int m_IncreaseCount;
		int m_MaxCount;
		Transform m_IdleParent;

		List<GameObject> m_IdleList = new List<GameObject>();
		List<GameObject> m_UsingList = new List<GameObject>();

		public int Count
		{
			get
			{
				return m_IdleList.Count + m_UsingList.Count;
			}
		}

		public ObjectPool(GameObject prefab, int increaseCount, Transform idleParent = null, int maxCount = 0)
		{
			m_Prefab = prefab;
			// Negative counts are clamped to 0, which turns off growth in Pop and, for the
			// maximum, the cap checked in Alloc.
			m_IncreaseCount = (increaseCount > 0) ? increaseCount : 0;
			m_IdleParent = idleParent;
			m_MaxCount = (maxCount > 0) ? maxCount : 0;
		}

		public void Alloc(int allocCount)
		{
			if (m_MaxCount > 0)
			{
				var curCount = this.Count;
				if (curCount >= m_MaxCount)
				{
					return;
				}
				if ((curCount + allocCount) > m_MaxCount)
				{
					allocCount = m_MaxCount - curCount;
				}
			}
			for (var i = 0; i < allocCount; i++)
			{
				var obj = GameObject.Instantiate(m_Prefab);
				if (obj != null)
				{
					obj.transform.SetParent(m_IdleParent, false);
					obj.SetActive(false);
					m_IdleList.Add(obj);
				}
			}
		}

		public GameObject Pop()
		{
			if ((m_IdleList.Count == 0) && (m_IncreaseCount > 0))
			{ // 如果对象池为空，则自动申请新对象
				this.Alloc(m_IncreaseCount);
			}
			if (m_IdleList.Count > 0)
			{
				var obj = m_IdleList[0];
				m_UsingList.Add(obj);
				m_IdleList.Remove(obj);
				// Nothing else is reset on the way out, so the object carries whatever state it
				// had when it was returned.
				obj.SetActive(true);
				return obj;
			}
			return null;
		}

		public bool Push(GameObject obj)
		{
			if ((obj != null) && m_UsingList.Exists(x => x == obj))
			{ // 当且仅当此对象是由对象池分配出来的时候，才可以回池
				obj.SetActive(false);
				// Only parent and active state change here; local position, rotation and scale
				// stay as the caller left them, unlike in the generic pool's Push.
				obj.transform.SetParent(m_IdleParent, false);
				m_IdleList.Add(obj);
				m_UsingList.Remove(obj);
				return true;
			}
			return false;
		}

		public void PushAll(Action<GameObject> onBeforePush = null)
		{
			if (m_UsingList.Count > 0)
			{
				for (var i = m_UsingList.Count - 1; i >= 0; --i)
				{
					var obj = m_UsingList[i];
					if (onBeforePush != null)
					{
						onBeforePush(obj);
					}
					obj.SetActive(false);
					obj.transform.SetParent(m_IdleParent, false);
					m_IdleList.Add(obj);
					// RemoveAt(i) drops the entry by index, which stays valid because the loop
					// runs backwards.
					m_UsingList.RemoveAt(i);
				}
			}
		}

		public void Clear(bool deleteHolderObject = false)
		{
			for (int i = 0; i < m_IdleList.Count; ++i)
			{
				var obj = m_IdleList[i];
				if (obj != null)
				{
					// In-use objects are destroyed as well, so references that callers still hold
					// then point at destroyed objects.
					GameObject.DestroyImmediate(obj);
				}
			}
			for (int i = 0; i < m_UsingList.Count; ++i)
			{
				var obj = m_UsingList[i];
				if (obj != null)
				{
					GameObject.DestroyImmediate(obj);
				}
			}
			m_IdleList.Clear();
			m_UsingList.Clear();

			if (deleteHolderObject && m_IdleParent != null)
			{
				GameObject.DestroyImmediate(m_IdleParent.gameObject);
			}
		}
	}
}
