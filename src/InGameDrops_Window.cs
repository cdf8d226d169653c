/*
 * Drop-result window whose confirm and close buttons both play the button sound, close the window
 * and switch the game back to the main menu.
 */
using DG.Tweening;
using GameMain;
using GameMain.UI;
using UnityEngine;
using UnityEngine.UI;
namespace HotFix
{
    public class InGameDrops_Window : UIWindowBase
    {
        public Button m_bt_confirm;
        private Button m_bt_cha;
        public GameObject m_go_ban;
     
        public override void OnInitUI(GameObject go, uint id, UIType uitp, string UIName)
        {
            base.OnInitUI(go, id, uitp, UIName);
            
            m_go_ban = FindGameObject("img_ban");
            // 获取确定按钮
            m_bt_confirm = m_go_ban.GetComponentInChildren<Button>("bt_confirm");
            m_bt_cha= m_go_ban.GetComponentInChildren<Button>("bt_cha");
            // 绑定按钮
            m_bt_confirm.onClick.AddListener(TryClose);
            m_bt_cha.onClick.AddListener(TryClose);
        }

        /// <summary>
        /// Shared handler for both buttons. The window closes before ChangeGameToMainMenu runs, so
        /// the scene change does not start with this window still open.
        /// </summary>
        public void TryClose()
        {
            PlayAniu1_2_Sound();
            Close();
            HotFixCommon.Instance.ChangeGameToMainMenu();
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
