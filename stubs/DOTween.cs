/*
 * Stand-in for DOTween (DG.Tweening): the tweens this game starts, run each frame from a hidden
 * object kept across scene loads. A tween whose target is destroyed is dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Unset, Linear, InQuad, OutQuad, OutBack }
    public enum RotateMode { Fast }
    public delegate void TweenCallback();

    public class Tween
    {
        internal UnityEngine.Object m_Target;
        internal float m_Duration, m_Delay, m_Elapsed, m_Overshoot = 1.70158f;
        internal Ease m_Ease = Ease.OutQuad;
        internal bool m_Unscaled, m_Started, m_Killed;
        internal Action m_Begin;
        internal Action<float> m_Apply;
        internal TweenCallback m_OnComplete;

        public void Kill(bool complete = false)
        {
            if (m_Killed) return;
            if (complete) Finish(); else m_Killed = true;
        }

        internal void Finish()
        {
            if (!m_Started) { m_Started = true; m_Begin(); }
            m_Apply(1);
            m_Killed = true;
            if (m_OnComplete != null) m_OnComplete();
        }

        float Eased(float t)
        {
            switch (m_Ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.OutBack: { float s = m_Overshoot, u = t - 1; return u * u * ((s + 1) * u + s) + 1; }
                default: return -t * (t - 2);
            }
        }

        internal void Tick()
        {
            if (m_Target == null) { m_Killed = true; return; }
            m_Elapsed += m_Unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            if (m_Elapsed < m_Delay) return;
            if (!m_Started) { m_Started = true; m_Begin(); }
            float t = m_Duration <= 0 ? 1 : Mathf.Clamp01((m_Elapsed - m_Delay) / m_Duration);
            if (t >= 1) Finish(); else m_Apply(Eased(t));
        }
    }

    public class Tweener : Tween { }

    /// <summary>The hidden runner; its Update advances every live tween.</summary>
    internal class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent s_Runner;
        internal static readonly List<Tween> s_Tweens = new List<Tween>();

        internal static Tweener Add(UnityEngine.Object target, float duration, Action begin, Action<float> apply)
        {
            if (s_Runner == null)
            {
                s_Runner = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
                UnityEngine.Object.DontDestroyOnLoad(s_Runner.gameObject);
            }
            var t = new Tweener { m_Target = target, m_Duration = duration, m_Begin = begin, m_Apply = apply };
            s_Tweens.Add(t);
            return t;
        }

        void Update()
        {
            foreach (var t in s_Tweens.ToList()) if (!t.m_Killed) t.Tick();
            s_Tweens.RemoveAll(t => t.m_Killed);
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener To<T>(UnityEngine.Object target, float duration, Func<T> get, Action<T> set, T end, Func<T, T, float, T> lerp)
        {
            T start = default(T);
            return DOTweenComponent.Add(target, duration, () => start = get(), p => set(lerp(start, end, p)));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () => target.localScale, v => target.localScale = v, endValue, Vector3.LerpUnclamped);
        }
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(Vector3.one * endValue, duration);
        }
        /// <summary>
        /// snapping is ignored in this stub. DOTween rounds the tweened value to whole numbers when
        /// it is true.
        /// </summary>
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return To(target, duration, () => target.localPosition.y, y => { var p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, (a, b, t) => a + (b - a) * t);
        }
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return To(target, duration, () => target.eulerAngles, e => target.eulerAngles = e, endValue,
                (a, b, t) => new Vector3(a.x + Mathf.DeltaAngle(a.x, b.x) * t, a.y + Mathf.DeltaAngle(a.y, b.y) * t, a.z + Mathf.DeltaAngle(a.z, b.z) * t));
        }
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return To(target, duration, () => target.alpha, a => target.alpha = a, endValue, (a, b, t) => a + (b - a) * t);
        }
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return To(target, duration, () => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, (a, b, t) => a + (b - a) * t);
        }
        /// <summary>Kills the tweens on this target; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            // The target is compared by reference, so only tweens started on this very component
            // or transform are killed.
            var list = DOTweenComponent.s_Tweens.Where(t => !t.m_Killed && (object)t.m_Target == target).ToList();
            foreach (var t in list) t.Kill(complete);
            return list.Count;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.m_Ease = ease; return t; }
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween { t.m_Ease = ease; t.m_Overshoot = overshoot; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.m_Delay = delay; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.m_Unscaled = isIndependentUpdate; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.m_OnComplete = action; return t; }
    }
}
