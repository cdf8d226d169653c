/*
 * Animates the lightning's end point from From to To: AppearAct resets the state and activates the
 * object, and each Update moves End until m_Duration has passed.
 */
using UnityEngine;

namespace GameMain.UI
{
    /// <summary>
    /// 两点间的闪电：AppearAct 显示出来，在 duration 内从起点伸到终点。
    /// </summary>
    public class UVChainLightning : MonoBehaviour
    {
        public Color Color = Color.white;
        public Vector3 From;
        public Vector3 To;
        /// <summary>
        /// 当前闪电的末端。
        /// </summary>
        public Vector3 End;

        private float m_Duration;
        private float m_Time;

        public void SetColor(Color color)
        {
            Color = color;
        }

        public void AppearAct(Vector3 from, Vector3 to, float duration)
        {
            From = from;
            To = to;
            End = from;
            m_Duration = duration;
            m_Time = 0;
            gameObject.SetActive(true);
        }

        private void Update()
        {
            if (m_Time < m_Duration)
            {
                m_Time += Time.deltaTime;
                // Lerp clamps t/duration to 1; e.g. with a duration of 0.5, End is halfway after
                // 0.25 s. With a duration of 0, End stays at From.
                End = Vector3.Lerp(From, To, m_Time / m_Duration);
            }
        }
    }
}
