/*
 * Shows a rank help panel. On init it joins GetText entries 24 to 28 into one description, one per
 * line, and wires the close button to play a sound and close the window. Opening the window plays
 * its own open sound.
 */
using UnityEngine;
using UnityEngine.UI;
using GameMain ;
using GameFramework ;
using GameMain.Msg;

namespace HotFix
{
    public class RankInfoHelp_Window : UIWindowBase
    {
        GameObject m_go_ban;

        Button m_bt_cha;
      

        Text m_text_des;
        public override void OnInitUI(GameObject go, uint id, GameMain.UI.UIType uitp,string UIName)
        {
           

            base.OnInitUI(go, id, uitp,UIName);


            m_go_ban = UIGo.FindChild("img_ban");

            m_bt_cha = m_go_ban.GetComponentInChildren<Button>("bt_cha");
            m_bt_cha.onClick.AddListener(()=> {
                PlayAniu1_1_Sound();
                Close();

            });
         
           

            m_text_des = m_go_ban.GetComponentInChildren<Text>("text_des");

            // The description is built once at init, so later changes to those text entries appear
            // only after the window is created again.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendLine(GetText(24));
            sb.AppendLine(GetText(25));
            sb.AppendLine(GetText(26));
            sb.AppendLine(GetText(27));
            sb.AppendLine(GetText(28));
            m_text_des.text = sb.ToString();

          
        }

        public override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {

        }

        public override void OnOpenUI()
        {
            base.OnOpenUI();
            Play_Fanshu_Sound();
        }

        public override void OnCloseUI()
        {
            base.OnCloseUI();
            
            
        }

    }
}
