/*
 * Gives window components coroutine tweens of a transform's local position or scale, plus delayed
 * callbacks. MoveTo and ScaleTo start _TweenRun, which sets the start value and advances a 0-to-1
 * progress each frame. It writes each result through _SetTweenResult and finally snaps to the end
 * value. The DelayDoAction overloads chain down to one that runs _DelayDoAction either on this
 * component or on UIManager.Instance.
 */
using UnityEngine;
using System;
using System.Collections;
using DG.Tweening;

namespace Game.UI.Core
{
    public abstract class BaseUITween : BaseWindowComponent
    {
        enum TweenType { Position, Scale }

        protected void MoveTo(Transform target, Vector3 from, Vector3 to, float duration, Action onComplete = null, AnimationCurve curve = null)
        {
            StartCoroutine(_TweenRun(TweenType.Position, target, from, to, duration, curve, onComplete));
        }

        protected void ScaleTo(Transform target, Vector3 from, Vector3 to, float duration, Action onComplete = null, AnimationCurve curve = null)
        {
            StartCoroutine(_TweenRun(TweenType.Scale, target, from, to, duration, curve, onComplete));
        }

        public void DelayDoAction(float delay, Action action)
        {
            DelayDoAction(delay, false, action);
        }

        public void DelayDoAction(float delay, bool dependentSelf, Action action)
        {
            DelayDoAction(delay, dependentSelf, false, action);
        }

        /// <summary>
        /// With dependentSelf set, the coroutine belongs to this component and stops if it is
        /// disabled or destroyed. Otherwise it runs on UIManager.Instance and survives that, but
        /// the action is still skipped once this component has been destroyed. A null action starts
        /// nothing.
        /// </summary>
        public void DelayDoAction(float delay, bool dependentSelf, bool waitForEndOfFrame, Action action)
        {
            if (action != null)
            {
                if (dependentSelf)
                {
                    StartCoroutine(_DelayDoAction(delay, waitForEndOfFrame, action));
                }
                else
                {
                    UIManager.Instance.StartCoroutine(_DelayDoAction(delay, waitForEndOfFrame, action));
                }
            }
        }

        public void DelayDoActionNextFrame(Action action)
        {
            // Always runs on the manager; the action fires on the next frame only if this
            // component still exists.
            UIManager.Instance.StartCoroutine(_DelayDoActionNextFrame(action));
        }

        private IEnumerator _DelayDoAction(float delay, bool waitForEndOfFrame, Action action)
        {
            // Negative delays are treated as zero.
            yield return new WaitForSeconds(Mathf.Max(0f, delay));
            if (waitForEndOfFrame)
            {
                yield return new WaitForEndOfFrame();
            }
            // Unity's overloaded null check treats a destroyed component as null, which is what
            // stops the action after destruction.
            if (action != null && this != null && this.gameObject != null)
            {
                action();
            }
        }

        private IEnumerator _DelayDoActionNextFrame(Action action)
        {
            yield return null;
            if (action != null && this != null && this.gameObject != null)
            {
                action();
            }
        }

        private IEnumerator _TweenRun(TweenType type, Transform target, Vector3 from, Vector3 to, float duration, AnimationCurve curve, Action onComplete)
        {
            // With no target, the callback runs at once, inside the MoveTo or ScaleTo call itself,
            // because a coroutine runs synchronously up to its first yield.
            if (target == null)
            {
                if (onComplete != null)
                {
                    onComplete();
                }
                yield break;
            }

            // The floor avoids dividing by zero: a zero duration gives speed 10000, so the tween
            // ends after one frame.
            duration = Mathf.Max(0.0001f, duration);

            float percent = 0f;
            // Example: a duration of 0.5 gives speed 2; at 60 frames per second percent grows by
            // about 0.033 per frame and reaches 1 after about 30 frames.
            float speed = 1f / duration;

            _SetTweenResult(type, target, from);
            while (percent < 1)
            {
                yield return null;

                percent += Time.deltaTime * speed;

                Vector3 value = Vector3.zero;
                // A curve with fewer than two keys is ignored. With a curve, LerpUnclamped lets
                // curve values outside 0..1 overshoot; without one, Lerp clamps the last step,
                // where percent may exceed 1.
                if (curve != null && curve.length > 1)
                {
                    float curveValue = curve.Evaluate(percent);
                    value = Vector3.LerpUnclamped(from, to, curveValue);
                }
                else
                {
                    value = Vector3.Lerp(from, to, percent);
                }

                _SetTweenResult(type, target, value);
            }
            // Snaps to the exact end value, because the last step may have used a percent past 1
            // or a curve that does not end at 1.
            _SetTweenResult(type, target, to);

            if (onComplete != null)
            {
                onComplete();
            }
        }

        private void _SetTweenResult(TweenType type, Transform target, Vector3 result)
        {
            if (target != null)
            {
                switch (type)
                {
                    case TweenType.Position:
                        target.localPosition = result;
                        break;
                    case TweenType.Scale:
                        target.localScale = result;
                        break;
                }
            }
        }
    }
}
