/*
 * Reports a client data error and sends the player back to the main menu. The confirm and close
 * buttons both call ConFirm_Act, which plays a sound, closes this window through the UI manager
 * and then switches the game to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using GameMain ;
using GameFramework ;

namespace HotFix
{
    public class PromptClientDataError_Window : UIWindowBase
    {
        Button m_bt_confirm;
        Button m_bt_cha;
        public GameObject m_go_ban;
        public override void OnInitUI(GameObject go, uint id, GameMain.UI.UIType uitp, string UIName)
        {
            base.OnInitUI(go, id, uitp, UIName);


            m_go_ban = FindGameObject("img_ban");
            m_bt_confirm = m_go_ban.GetComponentInChildren<Button>("bt_confirm");
            m_bt_cha = m_go_ban.GetComponentInChildren<Button>("bt_cha");
            m_bt_confirm.onClick.AddListener(ConFirm_Act);
            m_bt_cha.onClick.AddListener(ConFirm_Act);
        }
        /// <summary>
        /// The window closes first and then ChangeGameToMainMenu runs. No path dismisses this
        /// prompt without leaving the current game.
        /// </summary>
        public void ConFirm_Act()
        {
            PlayAniu1_2_Sound();
            UIManager.Instance.CloseUIWindow(this, null);

            TInstance<HotFixCommon>.Instance.ChangeGameToMainMenu();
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
