/*
 * Login screen: a click on bt_login logs the typed account, stores it on the TCP network manager,
 * then fires MyEnum.SendLoginMsg with this window as sender and no data.
 */
using GameFramework;
using UnityEngine;
using UnityEngine.UI;

namespace GameMain.UI
{
    /// <summary>
    /// 登录窗口：填账号，按登录后账号交给 TCP 管理器，并发出 MyEnum.SendLoginMsg（热更层据此发送登录请求）。
    /// </summary>
    public class Login_Window : UIBase
    {
        private InputField m_ipf_account;

        public override void OnInitUI(GameObject go, uint id, string UIName)
        {
            base.OnInitUI(go, id, UIName);
            m_ipf_account = go.GetComponentInChildren<InputField>("ipf_account");
            go.GetComponentInChildren<Text>("bt_login/text_login").text = "Login";
            go.GetComponentInChildren<Button>("bt_login").onClick.AddListener(() =>
            {
                DebugHandler.Log("Login account: " + m_ipf_account.text);
                // The account is stored before the event fires, so it is already set when the
                // event goes out; an empty field is passed on as an empty string.
                NetWorkManagerComponent.Instance.TcpNetWorkManager.Account = m_ipf_account.text;
                GameEntry.EventMsgPool.Fire((uint)MyEnum.SendLoginMsg, this, null);
            });
        }
    }
}
