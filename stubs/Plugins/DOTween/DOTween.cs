// Replaces the DOTween plug-in (DG.Tweening): a small working replacement, written from its callers in src/.
// DOTween keeps the running tweens; a hidden "[DOTween]" GameObject advances them every frame by Time.deltaTime.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// 动画管理：创建动画并在每帧推进。
    /// </summary>
    public static class DOTween
    {
        internal static readonly List<Tween> s_Tweens = new List<Tween>();
        static DOTweenComponent s_Driver;

        #region 创建
        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float s = 0;
            return Make(null, duration, () => s = getter(), e => setter(s + (endValue - s) * e));
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            int s = 0;
            return Make(null, duration, () => s = getter(), e => setter((int)Math.Round(s + (endValue - s) * (double)e)));
        }

        /// <summary>Typewriter: endValue appears character by character.</summary>
        public static Tweener To(DOGetter<string> getter, DOSetter<string> setter, string endValue, float duration)
        {
            return Make(null, duration, () => { }, e => setter(endValue.Substring(0, (int)Math.Round(endValue.Length * (double)e))));
        }

        /// <summary>Tweens only the alpha; the colour's other channels are read again every step.</summary>
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            float s = 0;
            return Make(null, duration, () => s = getter().a, e =>
            {
                Color c = getter();
                c.a = s + (endValue - s) * e;
                setter(c);
            });
        }
        #endregion

        /// <summary>The running tweens (nested ones included) whose target is target; null if none.</summary>
        public static List<Tween> TweensByTarget(object target)
        {
            var found = new List<Tween>();
            foreach (Tween t in s_Tweens)
            {
                if (t.m_Target == target && !t.m_Killed) found.Add(t);
                (t as Sequence)?.Collect(target, found);
            }
            return found.Count > 0 ? found : null;
        }

        /// <summary>A tweener with a start-value capture and an apply of the eased fraction (0..1).</summary>
        internal static Tweener Make(object target, float duration, Action capture, Action<float> apply)
        {
            return Add(new Tweener { m_Target = target, m_Duration = duration, m_Capture = capture, m_Apply = apply });
        }

        static T Add<T>(T t) where T : Tween
        {
            if (s_Driver == null)
            {
                // First tween, or the scene was reset: start over with a new driver.
                s_Tweens.Clear();
                s_Driver = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            }
            s_Tweens.Add(t);
            return t;
        }

        /// <summary>Advances every running tween; done, killed and dead-target tweens leave the list.</summary>
        internal static void Update(float dt)
        {
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (t.m_Killed || t.m_Sequenced) continue;
                if (!t.TargetDead)
                {
                    t.m_Elapsed += dt;
                    try
                    {
                        t.SetTime(t.m_Elapsed);
                    }
                    catch (Exception ex)
                    {
                        // As DOTween's safe mode: report and drop the failing tween.
                        Debug.LogError("DOTween: " + ex);
                        t.m_Killed = true;
                    }
                }
                if (t.TargetDead || t.m_Complete || t.m_Killed) s_Tweens.Remove(t);
            }
        }
    }

    /// <summary>
    /// 隐藏的驱动对象：每帧推进所有动画。
    /// </summary>
    public class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }
}
