// Part of the plain Unity engine stand-in: Transform and RectTransform (the object tree; positions are plain offsets).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Parent, children and local values. A world position is the sum of the local positions up the tree
    /// (nothing is drawn, so rotation and scale do not enter it).
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.position + localPosition; }
            set { localPosition = m_Parent == null ? value : value - m_Parent.position; }
        }

        public Transform parent { get { return m_Parent; } set { SetParent(value); } }
        public int childCount { get { return m_Children.Count; } }
        public Transform GetChild(int index) { return m_Children[index]; }
        public IEnumerator GetEnumerator() { return new List<Transform>(m_Children).GetEnumerator(); }

        /// <summary>Child by slash path ("a/b/c"), inactive ones included; null if missing.</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.m_Children)
                {
                    if (c.m_GameObject.name == part) { next = c; break; }
                }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        /// <summary>Moves under p as its last child (p == null: a scene root); Awake runs for what becomes active.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            GameObject go = m_GameObject;
            if (p == m_Parent && (p != null || PlayerLoop.m_Roots.Contains(go))) return;
            Vector3 world = position;
            bool wasInScene = go.InScene;
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            else PlayerLoop.m_Roots.Remove(go);
            m_Parent = p;
            if (p != null) p.m_Children.Add(this);
            else
            {
                go.m_IsPrefab = !wasInScene;
                if (wasInScene) PlayerLoop.m_Roots.Add(go);
            }
            if (worldPositionStays) position = world;
            PlayerLoop.HierarchyChanged(go);
        }

        public void SetAsFirstSibling() { MoveSibling(true); }
        public void SetAsLastSibling() { MoveSibling(false); }

        private void MoveSibling(bool first)
        {
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
                m_Parent.m_Children.Insert(first ? 0 : m_Parent.m_Children.Count, this);
            }
            else if (PlayerLoop.m_Roots.Remove(m_GameObject))
            {
                PlayerLoop.m_Roots.Insert(first ? 0 : PlayerLoop.m_Roots.Count, m_GameObject);
            }
        }
    }

    /// <summary>The Transform of a UI node (a layout line that lists RectTransform).</summary>
    public class RectTransform : Transform
    {
        internal RectTransform() { }

        public Vector2 sizeDelta { get; set; }

        /// <summary>The node's rectangle around its centre.</summary>
        public Rect rect { get { return new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y); } }
    }
}
