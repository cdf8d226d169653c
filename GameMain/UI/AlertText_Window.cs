/*
 * Shows an alert text and hides it after ShowTime seconds. Every entry point ends in
 * AlertAct(string). The id overloads look the text up in Text_Table first, where an unknown id
 * yields an empty string. AlertAct(string) then writes the text, shows the window and hands
 * HideLater to the WorkScheduler under the key AlertText_Window.
 */
using System.Collections;
using GameMain.Async;
using UnityEngine;
using UnityEngine.UI;

namespace GameMain.UI
{
    /// <summary>
    /// 提示文字：显示一段文字，ShowTime 秒后自己隐藏（新的提示重新计时）。
    /// </summary>
    public class AlertText_Window : UIBase
    {
        public const float ShowTime = 2f;

        private Text m_text_alert;

        public override void OnInitUI(GameObject go, uint id, string UIName)
        {
            base.OnInitUI(go, id, UIName);
            m_text_alert = go.GetComponentInChildren<Text>("text_alert");
        }

        public void AlertAct(int textId)
        {
            AlertAct(UIManagerComponent.Instance.UIManager.Text_Table.GetText(textId));
        }

        /// <summary>
        /// 带错误码的提示：“文字 (错误码)”。
        /// </summary>
        public void AlertCodeAct(int textId, int code)
        {
            AlertAct(UIManagerComponent.Instance.UIManager.Text_Table.GetText(textId) + code);
        }

        public void AlertAct(string str)
        {
            m_text_alert.text = str;
            SetActive(true);
            WorkScheduler.Instance.ScheduleWorkItem("AlertText_Window", HideLater());
        }

        private IEnumerator HideLater()
        {
            // WaitForSeconds counts scaled time, so while Time.timeScale is 0 the alert stays up.
            yield return new WaitForSeconds(ShowTime);
            SetActive(false);
        }
    }
}
