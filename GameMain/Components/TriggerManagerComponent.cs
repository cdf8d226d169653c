/*
 * Runs one-shot callbacks after a number of seconds or frames. TimeTriggerRoot keeps a list of
 * pending TimeTrigger records, and each Update, driven per frame from GameEntry, counts them all
 * down, then drops and fires those that reached zero.
 */
using System;
using System.Collections.Generic;
using GameFramework;

namespace GameMain
{
    /// <summary>
    /// 触发器：到时（秒）或到帧后回调一次。GameEntry 每帧调用 Update(deltaTime)。
    /// </summary>
    public class TriggerManagerComponent : Singleton<TriggerManagerComponent>
    {
        public TriggerManager TriggerManager { get; } = new TriggerManager();

        public void Update(float deltaTime)
        {
            TriggerManager.TimeTriggerRoot.Update(deltaTime);
        }
    }

    public class TriggerManager
    {
        public TimeTriggerRoot TimeTriggerRoot { get; } = new TimeTriggerRoot();
    }

    /// <summary>
    /// 计时触发器的集合。
    /// </summary>
    public class TimeTriggerRoot
    {
        private readonly List<TimeTrigger> m_Ls_Trigger = new List<TimeTrigger>();

        /// <summary>
        /// time 秒后回调。
        /// </summary>
        public void StartTmTg(int time, Action<object, object> callback, object arg1 = null, object arg2 = null)
        {
            // The int seconds are stored in the float Time; with time 2 and 0.5 s steps the
            // callback fires on the fourth Update.
            m_Ls_Trigger.Add(new TimeTrigger { Time = time, Callback = callback, Arg1 = arg1, Arg2 = arg2 });
        }

        /// <summary>
        /// frames 帧后回调。
        /// </summary>
        public void StartFmTg(int frames, Action<object, object> callback, object arg1 = null, object arg2 = null)
        {
            m_Ls_Trigger.Add(new TimeTrigger { Frames = frames, ByFrame = true, Callback = callback, Arg1 = arg1, Arg2 = arg2 });
        }

        public void Update(float deltaTime)
        {
            // Iterates a copy so callbacks may start triggers; triggers started during this pass
            // are first counted on the next Update.
            foreach (TimeTrigger tg in m_Ls_Trigger.ToArray())
            {
                // Both counters drop for every trigger and ByFrame picks which one decides, so
                // StartFmTg(1, ...) fires on the very next Update.
                tg.Time -= deltaTime;
                tg.Frames--;
                if (tg.ByFrame ? tg.Frames <= 0 : tg.Time <= 0)
                {
                    // Removed before the callback runs, so a callback that throws is not called
                    // again.
                    m_Ls_Trigger.Remove(tg);
                    tg.Callback(tg.Arg1, tg.Arg2);
                }
            }
        }
    }

    public class TimeTrigger
    {
        public float Time;
        public int Frames;
        public bool ByFrame;
        public Action<object, object> Callback;
        public object Arg1;
        public object Arg2;
    }
}
