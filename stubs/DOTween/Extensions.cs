// Stands in for DOTween (DG.Tweening): the shortcut and settings extension methods the scripts call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, tween =>
            {
                Vector3 from = target.localPosition;
                return p => target.localPosition = from + (endValue - from) * p;
            });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, duration, tween =>
            {
                Vector3 from = target.localScale;
                Vector3 to = new Vector3(endValue, endValue, endValue);
                return p => target.localScale = from + (to - from) * p;
            });
        }

        // Fast: each axis turns the short way round; incremental loops keep turning by the same amount.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            return new Tweener(target, duration, tween =>
            {
                Vector3 from = target.eulerAngles;
                Vector3 change = new Vector3(ShortAngle(from.x, endValue.x), ShortAngle(from.y, endValue.y), ShortAngle(from.z, endValue.z));
                return p => target.rotation = Quaternion.Euler(from + change * p);
            });
        }

        // Jumps numJumps times, jumpPower high, while moving to endValue.
        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            Tweener move = new Tweener(target, duration, tween =>
            {
                Vector3 from = target.localPosition;
                return p =>
                {
                    Vector3 position = from + (endValue - from) * p;
                    // The height here follows a sine arch, |sin(π·numJumps·p)|, over the linear
                    // move, so each jump rises and falls symmetrically at sine speed; DOTween's
                    // jump instead runs the height as yoyo loops with quadratic eases, so arcs
                    // near the top are shaped differently.
                    position.y += jumpPower * (float)Math.Abs(Math.Sin(Math.PI * numJumps * p));
                    target.localPosition = position;
                };
            });
            move.m_Ease = Ease.Linear;
            return DOTween.Sequence().Append(move);
        }

        // Moves along straight lines from the current position through the waypoints, at an even speed
        // before easing; SetLookAt turns the target while it moves.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration)
        {
            return new Tweener(target, duration, tween =>
            {
                List<Vector3> points = new List<Vector3> { target.position };
                points.AddRange(path);
                return p =>
                {
                    Vector3 position = PointOnPath(points, p);
                    target.position = position;
                    Vector3 lookAt;
                    if (tween.m_LookAtPoint.HasValue)
                        lookAt = tween.m_LookAtPoint.Value;
                    else if (tween.m_LookAhead >= 0f)
                        lookAt = PointOnPath(points, p + tween.m_LookAhead);
                    else
                        return;
                    Vector3 direction = lookAt - position;
                    if (direction.magnitude > 1E-05f)
                        target.rotation = Quaternion.LookRotation(direction);
                };
            });
        }

        static Vector3 PointOnPath(List<Vector3> points, float p)
        {
            float length = 0f;
            for (int i = 1; i < points.Count; i++)
                length += Vector3.Distance(points[i - 1], points[i]);
            float left = Math.Max(0f, Math.Min(1f, p)) * length;
            for (int i = 1; i < points.Count; i++)
            {
                float segment = Vector3.Distance(points[i - 1], points[i]);
                if (left <= segment && segment > 0f)
                    return points[i - 1] + (points[i] - points[i - 1]) * (left / segment);
                left -= segment;
            }
            return points[points.Count - 1];
        }

        static float ShortAngle(float from, float to)
        {
            float change = (to - from) % 360f;
            if (change > 180f)
                change -= 360f;
            else if (change < -180f)
                change += 360f;
            return change;
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return new Tweener(target, duration, tween =>
            {
                float from = target.anchoredPosition.x;
                return p =>
                {
                    Vector2 position = target.anchoredPosition;
                    position.x = from + (endValue - from) * p;
                    target.anchoredPosition = position;
                };
            });
        }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (!t.m_Killed && !t.m_Complete)
                t.m_Playing = true;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            t.m_Playing = false;
            return t;
        }

        // False once the tween is paused, complete or killed.
        public static bool IsPlaying(this Tween t)
        {
            return t.m_Playing && !t.m_Killed && !t.m_Complete;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t)
        {
            s.m_LastStart = s.m_Duration;
            s.Add(s.m_Duration, t, null);
            return s;
        }

        /// <summary>
        /// Join here uses only the start of the last Append, because AppendInterval and
        /// AppendCallback leave m_LastStart alone; DOTween inserts a joined tween at the time of
        /// the last tween, callback or interval added.
        /// </summary>
        public static Sequence Join(this Sequence s, Tween t)
        {
            s.Add(s.m_LastStart, t, null);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.m_Duration += interval;
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.Add(s.m_Duration, null, callback);
            return s;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.m_Delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.m_Ease = ease;
            return t;
        }

        public static T SetAs<T>(this T t, TweenParams tweenParams) where T : Tween
        {
            t.m_Loops = tweenParams.m_Loops;
            t.m_LoopType = tweenParams.m_LoopType;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_OnComplete = action;
            return t;
        }

        // Looks lookAhead (a share of the path) ahead along the path.
        public static Tweener SetLookAt(this Tweener t, float lookAhead)
        {
            t.m_LookAhead = lookAhead;
            return t;
        }

        public static Tweener SetLookAt(this Tweener t, Vector3 lookAtPosition)
        {
            t.m_LookAtPoint = lookAtPosition;
            return t;
        }
    }
}
