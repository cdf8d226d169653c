/*
 * Collects a room password. The confirm listener is bound once in OnInitUI; it plays a click
 * sound, hands the field's text at that moment to the callback from SetPwdAct, then closes the
 * window. Because the callback is read only on click, SetPwdAct may be called before or after
 * init.
 */
using System;
using GameMain;
using GameMain.UI;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix
{
    /// <summary>
    /// 房间密码输入：确认把输入的密码交给 SetPwdAct 的回调后关闭。
    /// </summary>
    public class RoomPwd_Window : UIWindowBase
    {
        private Action<string> m_Act_Pwd;
        private InputField m_ipf_pwd;

        public override void OnInitUI(GameObject go, uint id, UIType uitp, string UIName)
        {
            base.OnInitUI(go, id, uitp, UIName);
            GameObject go_ban = UIGo.FindChild("img_ban");
            m_ipf_pwd = go_ban.GetComponentInChildren<InputField>("ipf_pwd");
            go_ban.GetComponentInChildren<Button>("bt_confirm").onClick.AddListener(() =>
            {
                PlayAniu1_2_Sound();
                m_Act_Pwd.InvokeGracefully(m_ipf_pwd.text);
                Close();
            });
        }

        public void SetPwdAct(Action<string> act)
        {
            m_Act_Pwd = act;
        }
    }
}
