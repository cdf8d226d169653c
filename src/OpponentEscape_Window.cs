/*
 * Shows a notice that exists only to be dismissed. On init it finds the img_ban panel and wires
 * both its confirm and close buttons to one handler, which plays a click sound and asks the UI
 * manager to close this window. Open, close and per-frame update add nothing to the base window
 * behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using GameMain ;
using GameFramework ;

namespace HotFix
{
    public class OpponentEscape_Window : UIWindowBase
    {
        Button m_bt_cha;
        Button m_bt_confirm;
        GameObject m_go_ban;
        public override void OnInitUI(GameObject go, uint id, GameMain.UI.UIType uitp, string UIName)
        {
            base.OnInitUI(go, id, uitp, UIName);


            m_go_ban = FindGameObject("img_ban");
            m_bt_confirm = m_go_ban.GetComponentInChildren<Button>("bt_confirm");
            m_bt_cha = m_go_ban.GetComponentInChildren<Button>("bt_cha");
            m_bt_confirm.onClick.AddListener(() =>
            {
                Close_Wd_Click();
         
            });
            m_bt_cha.onClick.AddListener(() =>
            {
                Close_Wd_Click();
              
            });
        }
        /// <summary>
        /// Both buttons share this handler, so either one dismisses the window the same way.
        /// </summary>
        private void Close_Wd_Click()
        {
            PlayAniu1_1_Sound();
            UIManager.Instance.CloseUIWindow(this, null);
        }
        

        public override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {

        }

        public override void OnOpenUI()
        {
            base.OnOpenUI();
        }

        public override void OnCloseUI()
        {
            base.OnCloseUI();
        }

     

     
    }
}
