/*
 * Loading screen with a description text and a percentage. SetPercent is the only place where
 * m_Percent and its label change. SetPercent_Action hands a PercentAction coroutine to the
 * WorkScheduler, which moves the value frame by frame from where it is to a target.
 */
using System.Collections;
using GameMain.Async;
using UnityEngine;
using UnityEngine.UI;

namespace GameMain.UI
{
    /// <summary>
    /// 加载窗口：说明文字与进度（0 到 1），进度在帧循环上移动。
    /// </summary>
    public class Loading_Window : UIBase
    {
        private Text m_text_des;
        private Text m_text_percent;
        private float m_Percent;

        /// <summary>
        /// 进度已到 1。
        /// </summary>
        public bool HasFinish
        {
            get { return m_Percent >= 1; }
        }

        public override void OnInitUI(GameObject go, uint id, string UIName)
        {
            base.OnInitUI(go, id, UIName);
            m_text_des = go.GetComponentInChildren<Text>("text_des");
            m_text_percent = go.GetComponentInChildren<Text>("text_percent");
            SetPercent(0);
        }

        public void ResetPercent()
        {
            SetPercent(0);
        }

        public void SetDesText(int textId)
        {
            m_text_des.text = UIManagerComponent.Instance.UIManager.Text_Table.GetText(textId);
        }

        /// <summary>
        /// 进度在 duration 秒内移到 target。
        /// </summary>
        public void SetPercent_Action(float target, float duration)
        {
            WorkScheduler.Instance.ScheduleWorkItem("Loading_Window", PercentAction(target, duration));
        }

        private IEnumerator PercentAction(float target, float duration)
        {
            float start = m_Percent;
            // Each frame t grows by Time.deltaTime and the value is lerped by t/duration; e.g.
            // from 0.2 to 1 over 2 s, after 1 s it shows 0.6. With a duration of 0 or less the
            // loop is skipped and the target is set at once.
            for (float t = 0; t < duration; t += Time.deltaTime)
            {
                SetPercent(Mathf.Lerp(start, target, t / duration));
                yield return null;
            }
            SetPercent(target);
        }

        private void SetPercent(float percent)
        {
            m_Percent = percent;
            // The value is truncated, not rounded: 0.456 shows 45%.
            m_text_percent.text = (int)(percent * 100) + "%";
        }
    }
}
