/*
 * A yes/no dialog: OnInitUI binds both buttons once, RequsText sets the message, and the caller
 * assigns the public m_Act_Confirm. Confirm plays one sound, runs the action and then closes;
 * cancel plays a different sound and closes without running it.
 */
using System;
using GameMain;
using GameMain.UI;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix
{
    /// <summary>
    /// 二次确认（文本）：显示 RequsText 的文字，确认调用 m_Act_Confirm 后关闭，取消直接关闭。
    /// </summary>
    public class SecondaryConfirm_Text_Window : UIWindowBase
    {
        /// <summary>
        /// This field is read at click time, so it can be assigned any time before the player
        /// confirms.
        /// </summary>
        public Action m_Act_Confirm;
        private Text m_text_des;

        public override void OnInitUI(GameObject go, uint id, UIType uitp, string UIName)
        {
            base.OnInitUI(go, id, uitp, UIName);
            GameObject go_ban = UIGo.FindChild("img_ban");
            m_text_des = go_ban.GetComponentInChildren<Text>("text_des");
            go_ban.GetComponentInChildren<Button>("bt_confirm").onClick.AddListener(() =>
            {
                PlayAniu1_2_Sound();
                m_Act_Confirm.InvokeGracefully();
                Close();
            });
            go_ban.GetComponentInChildren<Button>("bt_cancel").onClick.AddListener(() =>
            {
                PlayAniu1_1_Sound();
                Close();
            });
        }

        public void RequsText(string str)
        {
            m_text_des.text = str;
        }
    }
}
