/*
 * Supplies shared framework pieces: a lazily created per-type instance holder, console logging
 * with level prefixes, delegate types, the framework exception, and an event pool that maps uint
 * ids to handler lists.
 */
using System;
using System.Collections.Generic;

namespace GameFramework
{
    /// <summary>
    /// 单例基类。MonoBehaviour 单例（如 WorkScheduler）由 GameEntry 挂到自己的 GameObject 上，再登记为实例。
    /// </summary>
    public class Singleton<T> where T : class
    {
        /// <summary>
        /// One static field per closed generic type, so each Singleton&lt;T&gt; holds its own
        /// instance.
        /// </summary>
        private static T m_Instance;

        public static T Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    // Created on first read; nonPublic true lets classes with private constructors
                    // be created too.
                    m_Instance = Activator.CreateInstance(typeof(T), true) as T;
                }
                return m_Instance;
            }
        }

        /// <summary>
        /// 登记已创建的实例（组件或测试重新开始时）。
        /// </summary>
        public static void SetInstance(T instance)
        {
            // Passing null makes the next Instance read create a fresh object.
            m_Instance = instance;
        }
    }

    /// <summary>
    /// 调试输出：每一行写到标准输出。
    /// </summary>
    public static class DebugHandler
    {
        public static void Log(object _object)
        {
            // String concatenation turns a null argument into an empty string, so the line holds
            // just the prefix.
            Console.WriteLine("[Log] " + _object);
        }

        public static void LogError(object _object)
        {
            Console.WriteLine("[Error] " + _object);
        }

        public static void LogWarning(object _object)
        {
            Console.WriteLine("[Warning] " + _object);
        }
    }

    public delegate void GameFrameworkAction();

    public delegate void GameFrameworkAction<in T>(T obj);

    public delegate void EventAction<in T1, in T2>(T1 arg1, T2 arg2);

    /// <summary>
    /// 游戏框架异常。
    /// </summary>
    public class GameFrameworkException : Exception
    {
        public GameFrameworkException(string message) : base(message) { }
    }

    /// <summary>
    /// 事件池：按 uint 编号登记处理函数，Fire 时依次调用。
    /// </summary>
    public class EventPool<T1, T2>
    {
        private readonly Dictionary<uint, List<EventAction<T1, T2>>> m_Events = new Dictionary<uint, List<EventAction<T1, T2>>>();

        public void AddEvent(uint id, EventAction<T1, T2> handler)
        {
            List<EventAction<T1, T2>> ls;
            if (!m_Events.TryGetValue(id, out ls))
            {
                ls = new List<EventAction<T1, T2>>();
                m_Events.Add(id, ls);
            }
            // Duplicates are allowed, so a handler added twice runs twice per Fire.
            ls.Add(handler);
        }

        public void RemoveEvent(uint id, EventAction<T1, T2> handler)
        {
            List<EventAction<T1, T2>> ls;
            if (m_Events.TryGetValue(id, out ls))
            {
                // Removes only the first matching entry; emptied lists stay in the map.
                ls.Remove(handler);
            }
        }

        /// <summary>
        /// 触发事件；处理函数可在调用中增删自己。
        /// </summary>
        public void Fire(uint id, T1 arg1, T2 arg2)
        {
            List<EventAction<T1, T2>> ls;
            if (!m_Events.TryGetValue(id, out ls))
            {
                return;
            }
            // Iterates a copy: handlers added during Fire run from the next Fire on, and handlers
            // removed during it still run this time.
            foreach (EventAction<T1, T2> handler in ls.ToArray())
            {
                handler(arg1, arg2);
            }
        }
    }
}
