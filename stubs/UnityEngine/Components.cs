// Part of the plain Unity engine stand-in: Camera, Canvas, CanvasGroup, Animator and the blank asset placeholders.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>An orthographic camera; ScreenToWorldPoint maps the screen onto its view (2 * orthographicSize high).</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = orthographicSize * 2f / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x - Screen.width / 2f) * unit, c.y + (position.y - Screen.height / 2f) * unit, c.z + position.z);
        }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    /// <summary>
    /// Keeps its parameters and the last state played; there is no state machine, so a trigger stays set
    /// (GetBool reads it, as in Unity) and a state never ends.
    /// </summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private string m_State;
        private float m_NormalizedTime;

        public float speed { get; set; } = 1f;

        public void SetBool(string name, bool value) { m_Bools[name] = value; }
        public bool GetBool(string name) { return m_Bools.TryGetValue(name, out bool v) && v; }
        /// <summary>The bools and triggers that are set (the player's show prints them).</summary>
        public IEnumerable<string> TrueBools { get { foreach (var b in m_Bools) if (b.Value) yield return b.Key; } }
        public void SetTrigger(string name) { m_Bools[name] = true; }
        public void SetInteger(string name, int value) { m_Ints[name] = value; }
        public int GetInteger(string name) { return m_Ints.TryGetValue(name, out int v) ? v : 0; }
        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public float GetFloat(string name) { return m_Floats.TryGetValue(name, out float v) ? v : 0f; }

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            m_State = stateName;
            m_NormalizedTime = normalizedTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(m_State, m_NormalizedTime, speed); }
    }

    public struct AnimatorStateInfo
    {
        private readonly string m_Name;

        internal AnimatorStateInfo(string name, float normalizedTime, float speed)
        {
            m_Name = name;
            this.normalizedTime = normalizedTime;
            this.speed = speed;
        }

        public float normalizedTime { get; }
        public float speed { get; }
        public bool IsName(string name) { return name == m_Name; }
    }

    #region Assets (blank placeholders with a name)
    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class RenderTexture : Texture
    {
        private RenderTexture() { }
        public RenderTexture(int width, int height, int depth) { }
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class Material : Object { }
    #endregion
}
