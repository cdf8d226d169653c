/*
 * Turns a one-finger touch into a swipe report through m_Sliding_Act: the position is taken when
 * touch 0 begins and compared when it ends.
 */
using System;
using UnityEngine;

namespace GameMain.UI
{
    /// <summary>
    /// 滑动检测：一次触摸从按下到抬起移动超过 MinDistance 即为一次滑动。先报方向（左、右、Up、Down），
    /// 再报顺序（左、Up 为 Back，右、Down 为 Next），各窗口只处理自己关心的那种。
    /// </summary>
    public class Sliding_UI : MonoBehaviour
    {
        public enum E_Sliding_Type
        {
            左,
            右,
            Up,
            Down,
            Back,
            Next,
        }

        public float MinDistance = 50f;

        public Action<E_Sliding_Type> m_Sliding_Act;

        private Vector2 m_StartPos;

        private void Update()
        {
            if (Input.touchCount < 1)
            {
                return;
            }
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                m_StartPos = touch.position;
            }
            else if (touch.phase == TouchPhase.Ended && m_Sliding_Act != null)
            {
                float dx = touch.position.x - m_StartPos.x;
                float dy = touch.position.y - m_StartPos.y;
                // Taps and drags shorter than MinDistance on both axes are ignored.
                if (Math.Max(Math.Abs(dx), Math.Abs(dy)) < MinDistance)
                {
                    return;
                }
                // Ties (|dx| equal to |dy|) count as vertical. E.g. with MinDistance 50, dx 30 and
                // dy -60 pass the check and are vertical, and because dy is below 0 the result is
                // Down, then Next.
                bool horizontal = Math.Abs(dx) > Math.Abs(dy);
                bool back = horizontal ? dx < 0 : dy > 0;
                if (horizontal)
                {
                    m_Sliding_Act(back ? E_Sliding_Type.左 : E_Sliding_Type.右);
                }
                else
                {
                    m_Sliding_Act(back ? E_Sliding_Type.Up : E_Sliding_Type.Down);
                }
                // The callback is called a second time for the same swipe, so a handler sees two
                // values per swipe.
                m_Sliding_Act(back ? E_Sliding_Type.Back : E_Sliding_Type.Next);
            }
        }
    }
}
