// Part of the plain Unity engine stand-in: the frame loop (PlayerLoop), Time, Input, Screen, Application.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Drives the scene: the host calls Tick once per frame. Order within a frame: due Destroy calls, Start (before a
    /// behaviour's first Update), Update, coroutines, LateUpdate, WaitForEndOfFrame coroutines, Destroy calls of the frame.
    /// </summary>
    public static class PlayerLoop
    {
        internal const int C_Awake = 0, C_Start = 1, C_Update = 2, C_LateUpdate = 3, C_OnDestroy = 4;
        /// <summary>
        /// Only these five messages are looked up; Unity also sends OnEnable, OnDisable,
        /// FixedUpdate and others, which never run in this stub.
        /// </summary>
        private static readonly string[] s_MessageNames = { "Awake", "Start", "Update", "LateUpdate", "OnDestroy" };
        private static readonly Dictionary<Type, MethodInfo[]> s_Messages = new Dictionary<Type, MethodInfo[]>();

        internal static readonly List<GameObject> m_Roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> m_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> m_PendingDestroy = new List<KeyValuePair<Object, float>>();
        internal static bool m_BeforeEndOfFrame;

        /// <summary>The scene's root GameObjects, in sibling order.</summary>
        public static IReadOnlyList<GameObject> Roots { get { return m_Roots; } }

        /// <summary>Runs one frame of deltaTime seconds.</summary>
        public static void Tick(float deltaTime)
        {
            Time.Advance(deltaTime);
            FlushDestroy();
            m_BeforeEndOfFrame = true;
            MonoBehaviour[] list = m_Behaviours.ToArray();
            foreach (var b in list)
            {
                if (!b.m_Started && Runs(b))
                {
                    b.m_Started = true;
                    Send(b, C_Start);
                }
            }
            foreach (var b in list) if (b.m_Started && Runs(b)) Send(b, C_Update);
            RunCoroutines(false);
            foreach (var b in list) if (b.m_Started && Runs(b)) Send(b, C_LateUpdate);
            m_BeforeEndOfFrame = false;
            RunCoroutines(true);
            FlushDestroy();
            m_Behaviours.RemoveAll(b => b.m_Destroyed);
        }

        /// <summary>Destroys every scene object now (OnDestroy runs) and clears coroutines, prefabs, touches and Time.</summary>
        public static void Reset()
        {
            foreach (var go in m_Roots.ToArray()) go.DestroyNow();
            m_Roots.Clear();
            m_Behaviours.Clear();
            m_Coroutines.Clear();
            m_PendingDestroy.Clear();
            Resources.ClearCache();
            Input.ClearTouches();
            Time.Reset();
        }

        private static bool Runs(MonoBehaviour b)
        {
            return !b.m_Destroyed && b.m_Enabled && b.m_GameObject != null && b.m_GameObject.activeInHierarchy;
        }

        #region Messages
        internal static void Awake(MonoBehaviour b)
        {
            if (b.m_Awoken) return;
            b.m_Awoken = true;
            m_Behaviours.Add(b);
            Send(b, C_Awake);
        }

        /// <summary>Calls the message if the script has it; an exception is logged, as Unity does.</summary>
        internal static void Send(MonoBehaviour b, int message)
        {
            MethodInfo m = Messages(b.GetType())[message];
            if (m == null) return;
            // The return value is dropped, so an IEnumerator Start only builds its iterator and
            // its body never runs, unlike Unity, which runs such a Start as a coroutine.
            try { m.Invoke(b, null); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        private static MethodInfo[] Messages(Type type)
        {
            MethodInfo[] ms;
            if (s_Messages.TryGetValue(type, out ms)) return ms;
            ms = new MethodInfo[s_MessageNames.Length];
            for (int i = 0; i < ms.Length; i++)
            {
                for (Type t = type; ms[i] == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    ms[i] = t.GetMethod(s_MessageNames[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
            }
            s_Messages[type] = ms;
            return ms;
        }

        /// <summary>After SetActive / SetParent / Instantiate: Awake for what became active, stop coroutines of what did not.</summary>
        internal static void HierarchyChanged(GameObject go)
        {
            if (go.activeInHierarchy && go.InScene) Activate(go);
            foreach (var c in m_Coroutines)
            {
                GameObject g = c.m_Owner.m_GameObject;
                if (c.m_Owner.m_Destroyed || (g != null && !g.activeInHierarchy)) c.m_Done = true;
            }
        }

        private static void Activate(GameObject go)
        {
            for (int i = 0; i < go.m_Components.Count && go.activeInHierarchy; i++)
            {
                if (go.m_Components[i] is MonoBehaviour mb && !mb.m_Awoken) Awake(mb);
            }
            foreach (var t in go.m_Transform.m_Children.ToArray())
            {
                if (t.m_GameObject.m_ActiveSelf && go.activeInHierarchy) Activate(t.m_GameObject);
            }
        }
        #endregion

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in m_Coroutines.ToArray())
            {
                if (!c.m_Done && c.Ready(endOfFrame)) c.Step();
            }
            m_Coroutines.RemoveAll(c => c.m_Done);
        }

        internal static void QueueDestroy(Object obj, float time)
        {
            m_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, time));
        }

        private static void FlushDestroy()
        {
            float now = Time.time;
            List<KeyValuePair<Object, float>> due = m_PendingDestroy.FindAll(p => p.Value <= now);
            m_PendingDestroy.RemoveAll(p => p.Value <= now);
            foreach (var p in due) if (p.Key) p.Key.DestroyNow();
        }
    }

    /// <summary>Frame time, set by PlayerLoop.Tick.</summary>
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            // There is no time scale here, so deltaTime always equals unscaledDeltaTime; in Unity,
            // deltaTime is multiplied by Time.timeScale.
            deltaTime = unscaledDeltaTime = dt;
            time += dt;
            frameCount++;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = 0f;
            frameCount = 0;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None = 0, Q = 113 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>Touches are fed by the host (SetTouches) and stay until changed or cleared. The player has no keyboard.</summary>
    public static class Input
    {
        private static Touch[] s_Touches = new Touch[0];

        public static int touchCount { get { return s_Touches.Length; } }
        public static Touch GetTouch(int index) { return s_Touches[index]; }
        /// <summary>
        /// Always false in this stub, whatever the key; Unity reports whether the key went down
        /// this frame.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return false; }

        public static void SetTouches(params Touch[] touches) { s_Touches = touches ?? new Touch[0]; }
        public static void ClearTouches() { s_Touches = new Touch[0]; }
    }

    /// <summary>A landscape phone screen, in pixels.</summary>
    public static class Screen
    {
        /// <summary>
        /// A fixed size in this stub; Unity's Screen.width and Screen.height give the actual window
        /// or display size.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    public static class Application
    {
        /// <summary>&lt;program folder&gt;/StreamingAssets.</summary>
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        /// <summary>&lt;program folder&gt;/PersistentData, created on first use.</summary>
        public static string persistentDataPath
        {
            get { return Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "PersistentData")).FullName; }
        }
    }
}
