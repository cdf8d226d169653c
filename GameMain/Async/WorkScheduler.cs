/*
 * Runs coroutines under string names on a MonoBehaviour, so starting work under a name already in
 * use stops the earlier coroutine first. The static Instance setter also registers the object with
 * Singleton<WorkScheduler>, so both access paths return the same component.
 */
using System.Collections;
using System.Collections.Generic;
using GameFramework;
using UnityEngine;

namespace GameMain.Async
{
    /// <summary>
    /// 协程宿主。它是 MonoBehaviour，不能再派生 Singleton：GameEntry 把它加到自己的 GameObject 上后
    /// 赋给 Instance，Instance 同时登记到 Singleton&lt;WorkScheduler&gt;。
    /// </summary>
    public class WorkScheduler : MonoBehaviour
    {
        private static WorkScheduler s_Instance;

        /// <summary>
        /// Maps each name to the last coroutine started under it; entries are overwritten but never
        /// removed, even after the coroutine finishes.
        /// </summary>
        private readonly Dictionary<string, Coroutine> m_Dict_Work = new Dictionary<string, Coroutine>();

        public static WorkScheduler Instance
        {
            get { return s_Instance; }
            set
            {
                s_Instance = value;
                Singleton<WorkScheduler>.SetInstance(value);
            }
        }

        /// <summary>
        /// 以名字运行协程；同名的还在运行时先停掉它。
        /// </summary>
        public void ScheduleWorkItem(string name, IEnumerator work)
        {
            Coroutine co;
            if (m_Dict_Work.TryGetValue(name, out co))
            {
                StopCoroutine(co);
            }
            m_Dict_Work[name] = StartCoroutine(work);
        }
    }
}
