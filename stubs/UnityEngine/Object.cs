// Part of the plain Unity engine stand-in: UnityEngine.Object (names, "fake null", Instantiate, Destroy), Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object. A destroyed object compares equal to null, as in Unity.
    /// </summary>
    public class Object
    {
        private string m_Name;
        internal bool m_Destroyed;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return base.GetHashCode(); }

        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }
        public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        #region Destroy
        /// <summary>Destroys the object at the end of the current frame (a call between frames: at the start of the next one).</summary>
        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        /// <summary>Destroys the object at the end of the first frame whose Time.time reaches now + t.</summary>
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) PlayerLoop.QueueDestroy(obj, Time.time + t); }

        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) obj.DestroyNow(); }

        /// <summary>There is only one scene, so nothing to do.</summary>
        public static void DontDestroyOnLoad(Object target) { }

        internal virtual void DestroyNow() { m_Destroyed = true; }
        #endregion

        #region Instantiate
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Clone(original, parent, worldPositionStays); }

        private static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            GameObject src = original is Component c ? c.gameObject : original as GameObject;
            if (src == null)
            {
                // Any object that is neither a GameObject nor a Component gets a shallow
                // MemberwiseClone in this stub, so its reference fields stay shared with the
                // original. Unity instead makes a new object with its own copy of the serialized
                // data. A null original also fails on this line with a NullReferenceException,
                // where Unity throws an ArgumentException.
                Object copy = (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject go = CloneTree(src, map);
            go.name = src.name + "(Clone)";
            foreach (var kv in map)
            {
                if (kv.Key is Component from && !(from is Transform)) CopyFields(from, (Component)kv.Value, map);
            }
            if (parent != null)
            {
                go.m_Transform.SetParent(parent, false);
                if (worldPositionStays) go.m_Transform.position = src.m_Transform.position;
            }
            else
            {
                go.m_IsPrefab = false;
                PlayerLoop.m_Roots.Add(go);
                PlayerLoop.HierarchyChanged(go);
            }
            return original is GameObject ? go : map[original];
        }

        /// <summary>Same tree, same component types; outside the scene until placed.</summary>
        private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            Transform st = src.m_Transform;
            var go = new GameObject(src.name, st is RectTransform, true);
            go.m_ActiveSelf = src.m_ActiveSelf;
            Transform dt = go.m_Transform;
            dt.localPosition = st.localPosition;
            dt.localRotation = st.localRotation;
            dt.localScale = st.localScale;
            if (st is RectTransform sr) ((RectTransform)dt).sizeDelta = sr.sizeDelta;
            map[src] = go;
            map[st] = dt;
            foreach (var c in src.m_Components)
            {
                if (c is Transform) continue;
                Component nc = go.CreateComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)nc).m_Enabled = b.m_Enabled;
                map[c] = nc;
            }
            foreach (var child in st.m_Children)
            {
                GameObject cc = CloneTree(child.m_GameObject, map);
                cc.m_IsPrefab = false;
                cc.m_Transform.m_Parent = dt;
                dt.m_Children.Add(cc.m_Transform);
            }
            return go;
        }

        private static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();

        /// <summary>
        /// The fields Unity would serialise: every field of the engine's own components, public and [SerializeField]
        /// fields of the others. Events, delegates, dictionaries and readonly fields stay the clone's own.
        /// </summary>
        private static List<FieldInfo> Fields(Type type)
        {
            List<FieldInfo> ls;
            if (s_Fields.TryGetValue(type, out ls)) return ls;
            ls = new List<FieldInfo>();
            for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(ft)
                        || typeof(UnityEvent).IsAssignableFrom(ft) || typeof(IDictionary).IsAssignableFrom(ft)) continue;
                    if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) ls.Add(f);
                }
            }
            s_Fields[type] = ls;
            return ls;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(from.GetType())) f.SetValue(to, Remap(f.GetValue(from), map));
        }

        /// <summary>References into the cloned tree point at the clones; lists and arrays are copied.</summary>
        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o;
            if ((o = value as Object) != null) return map.TryGetValue(o, out Object r) ? r : o;
            if (value is Array a && a.Rank == 1)
            {
                var na = (Array)a.Clone();
                for (int i = 0; i < na.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
                return na;
            }
            if (value is IList l && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(value.GetType());
                foreach (var e in l) nl.Add(Remap(e, map));
                return nl;
            }
            return value;
        }
        #endregion
    }

    /// <summary>Marks a non-public field that Instantiate copies.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    /// <summary>Console log: one line each on stdout.</summary>
    public static class Debug
    {
        /// <summary>
        /// A null message prints only the "[Log] " prefix in this stub, while Unity's console
        /// prints "Null".
        /// </summary>
        public static void Log(object message) { Console.WriteLine("[Log] " + message); }
        public static void LogWarning(object message) { Console.WriteLine("[Warning] " + message); }
        public static void LogError(object message) { Console.WriteLine("[Error] " + message); }
    }
}
