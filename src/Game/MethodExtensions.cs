/*
 * Static extension helpers that the rest of the game calls as if they were members of Unity and
 * system types. They cover component lookup, gathering transform children, random chance,
 * filtering and sorting lists, copying arrays, draining coroutines synchronously, single-axis
 * position and alpha setters, switching scrolling on or off, colour conversion and string parsing.
 * Most helpers check their receiver for null first and then do nothing or return null or a default
 * instead of throwing, so callers can use them on objects that may be missing. The helpers share
 * no state and can be called in any order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    // 方法扩展
    public static class MethodExtensions
    {
        /// <summary>
        /// Returns the component of type T already on the GameObject and adds one only when none is
        /// found, so repeated calls never stack duplicates. A null receiver yields null.
        /// </summary>
        public static T GetOrAddComponent<T>(this Component c) where T : Component
        {
            if (c != null)
            {
                T t = c.GetComponent<T>();
                if (t == null)
                {
                    t = c.gameObject.AddComponent<T>();
                }

                return t;
            }

            return null;
        }

        /// <summary>
        /// Removes the component at once rather than at the end of the frame, so a GetComponent
        /// later in the same frame already finds it gone. Nothing happens if the receiver is null
        /// or has no such component.
        /// </summary>
        public static void DestroyImmediateComponentIfExist<T>(this Component c) where T : Component
        {
            if (c != null)
            {
                T cp = c.GetComponent<T>();
                if (cp != null)
                {
                    UnityEngine.Object.DestroyImmediate(cp);
                }
            }
        }

        #region Transform

        /// <summary>
        /// Gathers only direct children, in sibling order; with no predicate every child is kept. A
        /// null transform returns null rather than an empty list.
        /// </summary>
        public static List<Transform> GetChilds(this Transform t, Func<Transform, bool> predicate = null)
        {
            if (t != null)
            {
                List<Transform> results = new List<Transform>();
                for (int i = 0; i < t.childCount; i++)
                {
                    var child = t.GetChild(i);
                    if (predicate != null)
                    {
                        if (predicate(child))
                        {
                            results.Add(child);
                        }
                    }
                    else
                    {
                        results.Add(child);
                    }
                }

                return results;
            }

            return null;
        }

        /// <summary>
        /// Walks the hierarchy depth first, adding each child before its own descendants. For A
        /// with children B (which holds C) and D, the list grows B, C, D. Results are appended
        /// without clearing, and the root itself is never added.
        /// </summary>
        public static void GetAllChildRecurse(this Transform t, List<Transform> results)
        {
            if (t != null && results != null)
            {
                foreach (var child in t)
                {
                    results.Add((Transform)child);
                    GetAllChildRecurse((Transform)child, results);
                }
            }
        }

        #endregion

        #region float

        /// <summary>
        /// Rolls a uniform random number between 0 and 1 and reports whether it is below f, so 0.3
        /// succeeds about three times in ten. An f at or below 0 never succeeds and an f above 1
        /// always does.
        /// </summary>
        public static bool IsInProbability(this float f)
        {
            return UnityEngine.Random.Range(0.0f, 1.0f) < f;
        }

        #endregion

        #region List

        /// <summary>
        /// Appends matches to the caller's list instead of allocating a new one. The result list is
        /// not cleared first, and a null match copies every element.
        /// </summary>
        public static void FindAllNonAlloc<T>(this List<T> list, Predicate<T> match, List<T> result)
        {
            if (list != null && result != null)
            {
                if (match != null)
                {
                    for (var i = 0; i < list.Count; ++i)
                    {
                        if (match(list[i]))
                        {
                            result.Add(list[i]);
                        }
                    }
                }
                else
                {
                    result.AddRange(list);
                }
            }
        }

        #endregion

        #region Array

        /// <summary>
        /// Copies only the overlapping prefix: a 3-slot target filled from a 5-slot source takes
        /// the first three items, and the tail of a longer target stays untouched.
        /// </summary>
        public static void CopyFrom<T>(this T[] targetArray, T[] srcArray)
        {
            if (targetArray != null && srcArray != null)
            {
                int length = Mathf.Min(targetArray.Length, srcArray.Length);
                for (int i = 0; i < length; i++)
                {
                    targetArray[i] = srcArray[i];
                }
            }
        }

        #endregion

        #region sort

        /// <summary>
        /// List.Sort needs an int comparison, so the float result is reduced to its sign. A plain
        /// cast would turn a difference of 0.4 into 0 and treat the two items as equal. A null
        /// comparison falls back to the element type's default ordering.
        /// </summary>
        public static void fSort<T>(this List<T> list, Func<T, T, float> comparison)
        {
            if (list != null)
            {
                if (comparison != null)
                {
                    list.Sort((x, y) =>
                    {
                        float result = comparison(x, y);
                        if (result > 0.0f)
                        {
                            return 1;
                        }
                        else if (result < 0.0f)
                        {
                            return -1;
                        }
                        else
                        {
                            return 0;
                        }
                    });
                }
                else
                {
                    list.Sort();
                }
            }
        }

        #endregion

        #region Coroutine

        /// <summary>
        /// Drains the enumerator within this one call and runs any nested IEnumerator it yields to
        /// completion before going on. Other yielded values, such as wait instructions, are
        /// ignored, so no frames or time pass.
        /// </summary>
        public static void ExecuteToEnd(this IEnumerator e)
        {
            if (e != null)
            {
                while (e.MoveNext())
                {
                    if (e.Current is IEnumerator child)
                    {
                        child.ExecuteToEnd();
                    }
                }
            }
        }

        #endregion

        #region UI

        /// <summary>
        /// Vector3 is a value type, so each of these setters copies the position, changes one axis
        /// and assigns the whole vector back. Assigning the axis on the property directly would not
        /// compile.
        /// </summary>
        public static void SetPositionX(this Transform t, float x)
        {
            if (t != null)
            {
                Vector3 position = t.position;
                position.x = x;
                t.position = position;
            }
        }

        public static void SetPositionY(this Transform t, float y)
        {
            if (t != null)
            {
                Vector3 position = t.position;
                position.y = y;
                t.position = position;
            }
        }

        public static void SetPositionZ(this Transform t, float z)
        {
            if (t != null)
            {
                Vector3 position = t.position;
                position.z = z;
                t.position = position;
            }
        }

        public static void SetLocalPositionX(this Transform t, float x)
        {
            if (t != null)
            {
                Vector3 localPosition = t.localPosition;
                localPosition.x = x;
                t.localPosition = localPosition;
            }
        }

        public static void SetLocalPositionY(this Transform t, float y)
        {
            if (t != null)
            {
                Vector3 localPosition = t.localPosition;
                localPosition.y = y;
                t.localPosition = localPosition;
            }
        }

        public static void SetLocalPositionZ(this Transform t, float z)
        {
            if (t != null)
            {
                Vector3 localPosition = t.localPosition;
                localPosition.z = z;
                t.localPosition = localPosition;
            }
        }

        public static void SetAnchoredPositionX(this RectTransform t, float x)
        {
            if (t != null)
            {
                Vector2 pos = t.anchoredPosition;
                pos.x = x;
                t.anchoredPosition = pos;
            }
        }

        public static void SetAnchoredPositionY(this RectTransform t, float y)
        {
            if (t != null)
            {
                Vector2 pos = t.anchoredPosition;
                pos.y = y;
                t.anchoredPosition = pos;
            }
        }

        #endregion

        #region Other

        /// <summary>
        /// Writes the sprite's alpha as given, while the Graphic overload below clamps it into 0 to
        /// 1.
        /// </summary>
        public static void SetAlpha(this SpriteRenderer sr, float alpha)
        {
            if (sr != null)
            {
                Color color = sr.color;
                color.a = alpha;
                sr.color = color;
            }
        }

        public static void SetAlpha(this Graphic g, float alpha)
        {
            if (g != null)
            {
                Color color = g.color;
                color.a = Mathf.Clamp01(alpha);
                g.color = color;
            }
        }

        /// <summary>
        /// A null graphic reads as fully transparent.
        /// </summary>
        public static float GetAlpha(this Graphic g)
        {
            return g != null ? g.color.a : 0.0f;
        }

        /// <summary>
        /// Enables the scroll rect only when the content is larger than the viewport on at least
        /// one axis; content of equal or smaller size disables it. A missing content or viewport
        /// leaves it unchanged.
        /// </summary>
        public static void CheckIfCanScroll(this ScrollRect scrollRect)
        {
            if (scrollRect != null)
            {
                RectTransform content = scrollRect.content;
                RectTransform viewport = scrollRect.viewport;
                if (content != null && viewport != null)
                {
                    if (content.rect.size.x > viewport.rect.size.x || content.rect.size.y > viewport.rect.size.y)
                    {
                        scrollRect.enabled = true;
                    }
                    else
                    {
                        scrollRect.enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Scales each channel to 0-255 and floors it, so 0.5 becomes 127, not 128.
        /// </summary>
        public static Color32 ToColor32(this Color color)
        {
            int r = Mathf.FloorToInt(color.r * 255);
            int g = Mathf.FloorToInt(color.g * 255);
            int b = Mathf.FloorToInt(color.b * 255);
            int a = Mathf.FloorToInt(color.a * 255);
            return new Color32((byte) r, (byte) g, (byte) b, (byte) a);
        }
        
        public static Color ToColor(this Color32 color32)
        {
            float r = color32.r / 255.0f;
            float g = color32.g / 255.0f;
            float b = color32.b / 255.0f;
            float a = color32.a / 255.0f;
            return new Color(r, g, b, a);
        }
        
        /// <summary>
        /// Convert parses with the current culture and throws on text that is not a number; a null
        /// string gives 0.
        /// </summary>
        public static int ToInt(this string s)
        {
            return Convert.ToInt32(s);
        }

        public static float ToFloat(this string s)
        {
            return Convert.ToSingle(s);
        }

        /// <summary>
        /// Accepts "0" and "1" as well as the true/false words that Convert.ToBoolean understands,
        /// which ignore case and surrounding white space. Any other text throws, and null gives
        /// false.
        /// </summary>
        public static bool ToBool(this string s)
        {
            if (s == "0")
            {
                return false;
            }
            
            if (s == "1")
            {
                return true;
            }

            return Convert.ToBoolean(s);
        }

        #endregion
    }
}
