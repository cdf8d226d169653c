// Replaces the DOTween plug-in (DG.Tweening): a small working replacement, written from its callers in src/.
// Tween / Tweener / Sequence advance with the frame loop through DOTween's hidden driver object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    public enum Ease { Linear, InQuad, OutQuad, InCubic, OutCubic }

    /// <summary>
    /// 动画基类：延时、循环、完成回调。Time = 开始后的时间（含延时）。
    /// </summary>
    public abstract class Tween
    {
        /// <summary>Called once when the tween reaches its end (after all loops).</summary>
        public TweenCallback onComplete;

        internal object m_Target;
        internal float m_Delay;
        internal int m_Loops = 1;          // -1 = infinite
        internal float m_Elapsed;          // time since start, delay included (top-level tweens)
        internal int m_Loop;               // loops done
        internal bool m_Complete, m_Killed, m_Sequenced;

        /// <summary>Length of one loop, delay excluded.</summary>
        internal abstract float Duration { get; }
        /// <summary>Moves to position x (0..Duration) of the current loop.</summary>
        internal abstract void Step(float x);
        /// <summary>Starts the next loop from its beginning.</summary>
        internal virtual void Restart() { }

        internal float FullDuration => m_Delay + Duration * (m_Loops < 1 ? 1 : m_Loops);

        internal bool TargetDead => m_Target is UnityEngine.Object o && o == null;

        /// <summary>Puts the tween at time e (since its start, delay included), firing what it passes.</summary>
        internal void SetTime(float e)
        {
            if (m_Complete || m_Killed) return;
            float t = e - m_Delay;
            if (t < 0) return;
            float d = Duration;
            if (d <= 0)
            {
                Step(0);
                Finish();
                return;
            }
            int loop = (int)(t / d);
            while (m_Loop < loop)
            {
                Step(d);
                if (m_Killed) return;
                if (++m_Loop == m_Loops)
                {
                    Finish();
                    return;
                }
                Restart();
            }
            Step(t - loop * d);
        }

        /// <summary>Back to the state before its first step (start values kept), for a sequence's next loop.</summary>
        internal virtual void Rewind()
        {
            m_Loop = 0;
            m_Complete = false;
        }

        void Finish()
        {
            m_Complete = true;
            onComplete?.Invoke();
        }

        /// <summary>Stops the tween; with complete = true it first jumps to its end.</summary>
        public void Kill(bool complete = false)
        {
            if (complete && m_Loops >= 0) SetTime(FullDuration);
            m_Killed = true;
            DOTween.s_Tweens.Remove(this);
        }
    }

    /// <summary>
    /// 单值动画：开始时读取起始值，按缓动曲线写入。
    /// </summary>
    public class Tweener : Tween
    {
        internal float m_Duration;
        internal Ease m_Ease = Ease.OutQuad;
        internal Action m_Capture;
        internal Action<float> m_Apply;
        bool m_Started;

        internal override float Duration => m_Duration;

        internal override void Step(float x)
        {
            if (TargetDead) return;
            if (!m_Started)
            {
                m_Started = true;
                m_Capture();
            }
            m_Apply(Evaluate(m_Ease, m_Duration > 0 ? x / m_Duration : 1f));
        }

        static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return t * (2f - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: t -= 1f; return t * t * t + 1f;
                default: return t;
            }
        }
    }

    /// <summary>
    /// 序列：按时间排列的子动画与回调。
    /// </summary>
    public class Sequence : Tween
    {
        class Item
        {
            public float At;
            public Tween Tween;
            public TweenCallback Callback;
        }

        readonly List<Item> m_Items = new List<Item>();
        float m_Length;
        float m_Pos = -1f;   // position reached in the current loop; -1 = nothing yet

        internal override float Duration => m_Length;

        public Sequence Append(Tween t)
        {
            DOTween.s_Tweens.Remove(t);
            t.m_Sequenced = true;
            m_Items.Add(new Item { At = m_Length, Tween = t });
            m_Length += t.FullDuration;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            m_Items.Add(new Item { At = m_Length, Callback = callback });
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            m_Length += interval;
            return this;
        }

        public Sequence PrependInterval(float interval)
        {
            foreach (Item item in m_Items) item.At += interval;
            m_Length += interval;
            return this;
        }

        internal override void Step(float x)
        {
            for (int i = 0; i < m_Items.Count && m_Items[i].At <= x; i++)
            {
                Item item = m_Items[i];
                if (item.Tween != null)
                    item.Tween.SetTime(x - item.At);
                else if (item.At > m_Pos)
                    item.Callback?.Invoke();
                if (m_Killed) return;
            }
            m_Pos = x;
        }

        internal override void Restart()
        {
            m_Pos = -1f;
            foreach (Item item in m_Items) item.Tween?.Rewind();
        }

        internal override void Rewind()
        {
            base.Rewind();
            Restart();
        }

        internal void Collect(object target, List<Tween> found)
        {
            foreach (Item item in m_Items)
            {
                if (item.Tween == null) continue;
                if (item.Tween.m_Target == target) found.Add(item.Tween);
                (item.Tween as Sequence)?.Collect(target, found);
            }
        }
    }

    /// <summary>Settings shared by tweens and sequences.</summary>
    public static class TweenSettingsExtensions
    {
        public static Tweener SetEase(this Tweener t, Ease ease)
        {
            t.m_Ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.m_Delay = delay;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.m_Loops = loops == 0 ? 1 : loops;
            return t;
        }
    }
}
