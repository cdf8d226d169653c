// Part of the plain Unity engine stand-in: GameObject, Component, Behaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A named node with an active flag, a Transform and components. `new GameObject` puts it in the scene as a root;
    /// Resources.Load builds prefabs that stay outside the scene (no Awake, no Update) until instantiated.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal readonly Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_IsPrefab;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false, false)
        {
            PlayerLoop.m_Roots.Add(this);
        }

        internal GameObject(string name, bool rectTransform, bool prefab)
        {
            this.name = name;
            m_IsPrefab = prefab;
            m_Transform = rectTransform ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return m_Transform; } }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy { get { return m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy); } }

        /// <summary>In the scene: its root is neither a prefab nor destroyed.</summary>
        internal bool InScene
        {
            get
            {
                Transform t = m_Transform;
                while (t.m_Parent != null) t = t.m_Parent;
                return !t.m_GameObject.m_IsPrefab && !t.m_GameObject.m_Destroyed;
            }
        }

        /// <summary>Activating runs Awake of the components that now become active for the first time.</summary>
        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            PlayerLoop.HierarchyChanged(this);
        }

        #region Components
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        /// <summary>Creates the component; a MonoBehaviour on an active scene object gets its Awake at once.</summary>
        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType.IsInstanceOfType(m_Transform)) return m_Transform;
                Debug.LogError("AddComponent: " + name + " already has a " + m_Transform.GetType().Name);
                return null;
            }
            Component c = CreateComponent(componentType);
            if (c is MonoBehaviour mb && activeInHierarchy && InScene) PlayerLoop.Awake(mb);
            return c;
        }

        internal Component CreateComponent(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in m_Components) if (c is T t) return t;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var ls = new List<T>();
            foreach (var c in m_Components) if (c is T t) ls.Add(t);
            return ls.ToArray();
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        /// <summary>First T on this object or, depth first, on its children that are active themselves.</summary>
        public T GetComponentInChildren<T>()
        {
            // A component on this object itself is returned even when the object is inactive;
            // Unity's GetComponentInChildren only returns components found on an active
            // GameObject.
            T t = GetComponent<T>();
            if (t != null) return t;
            foreach (var child in m_Transform.m_Children)
            {
                if (!child.m_GameObject.m_ActiveSelf) continue;
                t = child.m_GameObject.GetComponentInChildren<T>();
                if (t != null) return t;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var ls = new List<T>();
            Collect(ls, includeInactive);
            return ls.ToArray();
        }

        private void Collect<T>(List<T> ls, bool includeInactive)
        {
            // This object's own components are collected even when it is inactive and
            // includeInactive is false; Unity then only collects from active GameObjects.
            foreach (var c in m_Components) if (c is T t) ls.Add(t);
            foreach (var child in m_Transform.m_Children)
            {
                if (includeInactive || child.m_GameObject.m_ActiveSelf) child.m_GameObject.Collect(ls, includeInactive);
            }
        }
        #endregion

        #region Destroy
        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            if (m_Transform.m_Parent != null) m_Transform.m_Parent.m_Children.Remove(m_Transform);
            else PlayerLoop.m_Roots.Remove(this);
            DestroyTree();
        }

        /// <summary>OnDestroy on every awoken MonoBehaviour of the subtree, then everything counts as null.</summary>
        private void DestroyTree()
        {
            foreach (var child in m_Transform.m_Children.ToArray()) child.m_GameObject.DestroyTree();
            foreach (var c in m_Components.ToArray()) c.DestroyComponent();
            m_Destroyed = true;
        }
        #endregion
    }

    /// <summary>Something attached to a GameObject.</summary>
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.m_Transform; } }

        /// <summary>The GameObject's name, as in Unity.</summary>
        public override string name
        {
            get { return m_GameObject != null ? m_GameObject.name : base.name; }
            set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; }
        }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            if (this is Transform)
            {
                Debug.LogError("Destroying the Transform of " + name + " is not allowed");
                return;
            }
            m_GameObject.m_Components.Remove(this);
            DestroyComponent();
        }

        internal void DestroyComponent()
        {
            if (this is MonoBehaviour mb && mb.m_Awoken)
            {
                mb.StopAllCoroutines();
                PlayerLoop.Send(mb, PlayerLoop.C_OnDestroy);
            }
            m_Destroyed = true;
        }
    }

    /// <summary>A component that can be switched off.</summary>
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        /// <summary>
        /// Setting enabled here only stores the flag; in Unity, changing it on a MonoBehaviour also
        /// calls its OnEnable or OnDisable.
        /// </summary>
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
    }
}
