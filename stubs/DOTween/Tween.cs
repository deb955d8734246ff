// Stands in for DOTween (DG.Tweening): tweens and sequences that the engine's frames advance.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    // OutQuad is the ease a tween has until SetEase.
    public enum Ease
    {
        /// <summary>
        /// Only these three of DOTween's many eases exist in this stub.
        /// </summary>
        Linear,
        OutQuad,
        OutExpo
    }

    /// <summary>
    /// This stub has no Yoyo value, unlike DOTween's LoopType, which has Restart, Yoyo and
    /// Incremental.
    /// </summary>
    public enum LoopType
    {
        Restart,
        Incremental
    }

    /// <summary>
    /// Only Fast exists here, while DOTween's RotateMode also has FastBeyond360, WorldAxisAdd and
    /// LocalAxisAdd.
    /// </summary>
    public enum RotateMode
    {
        Fast
    }

    /// <summary>
    /// This stub's TweenParams has only SetLoops, while DOTween's TweenParams also sets ease,
    /// delay, callbacks and more.
    /// </summary>
    public class TweenParams
    {
        internal int m_Loops = 1;
        internal LoopType m_LoopType = LoopType.Restart;

        // -1 loops forever.
        public TweenParams SetLoops(int loops, LoopType? loopType = null)
        {
            m_Loops = loops;
            if (loopType.HasValue)
                m_LoopType = loopType.Value;
            return this;
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> s_Active = new List<Tween>();

        static DOTween()
        {
            Engine.DefaultOrderUpdate += Tick;
            Engine.Resetting += s_Active.Clear;
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        // A new tween plays from the next frame on, unless a sequence takes it.
        internal static void Add(Tween tween) { s_Active.Add(tween); }

        static void Tick()
        {
            // Every tween here advances by the scaled Time.deltaTime in the engine's default
            // update. DOTween also lets SetUpdate choose unscaled time or the late and fixed
            // updates.
            float dt = Time.deltaTime;
            foreach (Tween tween in s_Active.ToArray())
            {
                if (!tween.m_Nested && !tween.m_Killed)
                    tween.Advance(dt);
            }
            s_Active.RemoveAll(t => t.m_Nested || t.m_Killed);
        }

        // A failing callback is logged and the tween goes on, as DOTween's safe mode does.
        internal static void Call(TweenCallback callback)
        {
            if (callback == null)
                return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    public abstract class Tween
    {
        const float Epsilon = 1E-04f;

        internal float m_Delay;
        internal int m_Loops = 1;
        internal LoopType m_LoopType = LoopType.Restart;
        internal Ease m_Ease = Ease.OutQuad;
        internal TweenCallback m_OnComplete;
        internal bool m_Playing = true;
        internal bool m_Killed;
        internal bool m_Complete;
        internal bool m_Nested;
        bool m_Captured;
        bool m_Started;
        float m_DelayElapsed;
        float m_LoopTime;
        int m_CompletedLoops;

        internal Tween()
        {
            DOTween.Add(this);
        }

        // One loop, without the delay.
        internal abstract float Duration { get; }

        // Delay and every loop; an endless tween inside a sequence counts once.
        internal float FullDuration { get { return m_Delay + Duration * Math.Max(1, m_Loops); } }

        // Reads the start values when the tween first starts; false when its target is gone.
        internal abstract bool Capture();

        // Shows the tween at loopTime of its current loop; false when its target is gone.
        internal abstract bool Render(float loopTime, int completedLoops);

        // A new loop of a sequence runs its content again.
        internal virtual void NewLoop() { }

        internal void Advance(float dt)
        {
            if (m_Killed || m_Complete || !m_Playing)
                return;
            if (!m_Started)
            {
                m_DelayElapsed += dt;
                if (m_DelayElapsed < m_Delay - Epsilon)
                    return;
                dt = Math.Max(0f, m_DelayElapsed - m_Delay);
                m_Started = true;
                if (!m_Captured)
                {
                    m_Captured = true;
                    if (!Capture())
                    {
                        m_Killed = true;
                        return;
                    }
                }
            }
            float duration = Duration;
            while (true)
            {
                m_LoopTime += dt;
                dt = 0f;
                bool loopDone = m_LoopTime >= duration - Epsilon;
                if (loopDone)
                {
                    dt = Math.Max(0f, m_LoopTime - duration);
                    m_LoopTime = duration;
                }
                if (!Render(m_LoopTime, m_CompletedLoops))
                {
                    m_Killed = true;
                    return;
                }
                if (m_Killed || !m_Playing || !loopDone)
                    return;
                m_CompletedLoops++;
                if (m_Loops >= 0 && m_CompletedLoops >= m_Loops)
                {
                    m_Complete = true;
                    m_Playing = false;
                    DOTween.Call(m_OnComplete);
                    if (!m_Nested)
                        m_Killed = true;
                    return;
                }
                m_LoopTime = 0f;
                NewLoop();
                if (duration <= 0f)
                    return;
            }
        }

        // Back to the start, keeping the start values read before (a sequence's next loop).
        internal void Replay()
        {
            m_Started = false;
            m_Complete = false;
            m_Playing = true;
            m_DelayElapsed = 0f;
            m_LoopTime = 0f;
            m_CompletedLoops = 0;
            NewLoop();
        }
    }

    public class Tweener : Tween
    {
        readonly Object m_Target;
        readonly float m_Duration;
        readonly Func<Tweener, Action<float>> m_Capture;
        Action<float> m_Apply;
        internal float m_LookAhead = -1f;
        internal Vector3? m_LookAtPoint;

        // capture reads the start value and gives the setter of a position: 0 is the start, 1 the end
        // (above 1 for incremental loops).
        internal Tweener(Object target, float duration, Func<Tweener, Action<float>> capture)
        {
            m_Target = target;
            m_Duration = duration;
            m_Capture = capture;
        }

        internal override float Duration { get { return m_Duration; } }

        internal override bool Capture()
        {
            if (m_Target == null)
                return false;
            m_Apply = m_Capture(this);
            return true;
        }

        internal override bool Render(float loopTime, int completedLoops)
        {
            if (m_Target == null)
                return false;
            float eased = Evaluate(m_Ease, m_Duration > 0f ? Math.Min(1f, loopTime / m_Duration) : 1f);
            m_Apply(m_LoopType == LoopType.Incremental ? completedLoops + eased : eased);
            return true;
        }

        static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutExpo:
                    return t >= 1f ? 1f : 1f - (float)Math.Pow(2.0, -10.0 * t);
                default:
                    return -t * (t - 2f);
            }
        }
    }

    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public float Time;
            public Tween Tween;
            public TweenCallback Callback;
            public float Fed;
            public bool Done;
        }

        readonly List<Item> m_Items = new List<Item>();
        internal float m_Duration;
        internal float m_LastStart;     // where Join places a tween

        internal Sequence() { }

        internal override float Duration { get { return m_Duration; } }

        internal void Add(float time, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                tween.m_Nested = true;
                m_Duration = Math.Max(m_Duration, time + tween.FullDuration);
            }
            Item item = new Item { Time = time, Tween = tween, Callback = callback };
            int index = m_Items.FindLastIndex(i => i.Time <= time) + 1;
            m_Items.Insert(index, item);
        }

        internal override bool Capture() { return true; }

        // Runs, in time order, what has begun by loopTime; stops when a callback paused the sequence.
        internal override bool Render(float loopTime, int completedLoops)
        {
            foreach (Item item in m_Items)
            {
                if (item.Time > loopTime)
                    break;
                if (item.Done)
                    continue;
                if (item.Callback != null)
                {
                    item.Done = true;
                    DOTween.Call(item.Callback);
                }
                else
                {
                    float local = loopTime >= m_Duration ? item.Tween.FullDuration + 1f : loopTime - item.Time;
                    item.Tween.Advance(local - item.Fed);
                    item.Fed = local;
                    if (item.Tween.m_Complete)
                        item.Done = true;
                    else if (item.Tween.m_Killed)
                        return false;
                }
                if (m_Killed || !m_Playing)
                    return true;
            }
            return true;
        }

        internal override void NewLoop()
        {
            foreach (Item item in m_Items)
            {
                item.Done = false;
                item.Fed = 0f;
                item.Tween?.Replay();
            }
        }
    }
}
