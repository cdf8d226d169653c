/*
 * Lets the player change their name. OnInitUI wires the close and confirm buttons and the
 * ChangeNameRes handler. Refresh runs on each open; it clears the input and shows the cost of the
 * next rename. Confirm checks the rename count and diamonds, validates the name with CanUseName
 * and sends it. The response updates SyncData and closes the window.
 */
using GameFramework;
using GameMain;
using GameMain.Net;
using GameMain.UI;
using GameMain.Msg;

using UnityEngine;
using UnityEngine.UI;



using DG.Tweening;
using Coffee.UIExtensions;

namespace HotFix
{
    public class ChangeName_Window : UIWindowBase
    {

        #region 用到的组件

        GameObject m_go_group;

        InputField m_ipf_name;



        Button m_bt_cha;

        Button m_bt_confirm;

        Text m_text_nub;

        Text m_text_alert;

        UIDissolve m_dis_alert;
        #endregion   

        #region 面板实现类

        public override void OnInitUI(GameObject go, uint id, UIType uitp, string UIName)
        {
            base.OnInitUI(go, id, uitp, UIName);



            m_go_group = UIGo.FindChild("go_group");
            m_text_alert = m_go_group.GetComponentInChildren<Text>("text_alert");
            m_dis_alert = m_text_alert.GetComponent<UIDissolve>();
            m_ipf_name = m_go_group.GetComponentInChildren<InputField>();
            m_bt_cha = m_go_group.GetComponentInChildren<Button>("bt_cha");

            m_bt_cha.onClick.AddListener(delegate
            {
                PlayAniu1_2_Sound();
                Close();
            });

            m_bt_confirm = m_go_group.GetComponentInChildren<Button>("bt_confirm");
            m_text_nub = m_bt_confirm.gameObject.GetComponentInChildren<Text>("text_nub");

            m_bt_confirm.onClick.AddListener(delegate
            {
                PlayAniu1_2_Sound();

                // Every path that reaches the checks below sets this from CanUseName, so -1 there
                // comes only from CanUseName itself.
                int x = -1;

                ChangeName_Req changename_req=new ChangeName_Req();

                // With RenameNub below 1 the rename is free. Otherwise 200 diamonds are required;
                // with fewer, the player is alerted and the name is never checked.
                if (TInstance<SyncData>.Instance.m_VUserData_Msg.Value.RenameNub < 1)
                {
                    x = TInstance<GameCommon>.Instance.CanUseName(m_ipf_name.text);

                }
                else
                {
                    if (TInstance<SyncData>.Instance.m_VBag_Msg.Value.Diamond >= 200)
                    {

                        x = TInstance<GameCommon>.Instance.CanUseName(m_ipf_name.text);

                    }
                    else
                    {

                        TInstance<HotFixCommon>.Instance.AlertText(10);
                        return;
                    }
                }


                // CanUseName results -1 and -2 each show their own alert text; any other value
                // sends the request.
                if (x==-1)
                {
                    TInstance<HotFixCommon>.Instance.AlertText(14);
                }
                else if(x==-2)
                {
                    TInstance<HotFixCommon>.Instance.AlertText(15);
                }
                else
                {
                    changename_req.Name = m_ipf_name.text;
                    Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.SendLockMsg(MsgBase.CreateMsgBase(NetMsgEnum.ChangeNameReq, changename_req));
                    DebugHandler.Log(m_ipf_name.text.Length);
                }


            });

            AddTcpEvent(NetMsgEnum.ChangeNameRes, delegate (MsgBase ma, object obj)
            {
                ChangeName_Res changename_res = ma.Deserialize<ChangeName_Res>();

                if (changename_res.MResult > 0)
                {
                    // The diamonds taken are the MCost the server returns, not the 200 checked
                    // above. RenameNub grows, so the next Refresh shows the paid price.
                    TInstance<SyncData>.Instance.m_VBag_Msg.Value.Diamond -= changename_res.MCost;
                    TInstance<SyncData>.Instance.m_VBag_Msg.ValueChangeAct();
                    TInstance<SyncData>.Instance.m_VUserData_Msg.Value.RenameNub++;
                    TInstance<SyncData>.Instance.m_VUserData_Msg.Value.Name= changename_res.Name;
                    TInstance<SyncData>.Instance.m_VUserData_Msg.ValueChangeAct();
                    TInstance<HotFixCommon>.Instance.AlertText(16);

                }
                else
                {

                    TInstance<HotFixCommon>.Instance.AlertTextCode(18,changename_res.MResult);

                }

                // Closes on success and failure alike.
                Close();
            });

            m_text_alert.text = Text_Table.GetRowById(17).text;



        }


        public void Refresh()
        {

            m_ipf_name.text = string.Empty;
            m_dis_alert.effectFactor =1;
            if (TInstance<SyncData>.Instance.m_VUserData_Msg.Value.RenameNub < 1)
            {
                m_text_nub.text = "0";
                TInstance<HotFixCommon>.Instance.ChangeDissolveText(m_dis_alert, m_text_alert, Text_Table.GetRowById(17).text);
            }
            else
            {
                // The same 200 appears in the confirm check and in both texts set here; changing
                // the price means changing all three.
                m_text_nub.text = 200.ToString();
                TInstance<HotFixCommon>.Instance.ChangeDissolveText(m_dis_alert, m_text_alert, Text_Table.GetRowById(33).text + 200.ToString());

            }
        }




        public override void OnOpenUI()
        {
            base.OnOpenUI();

            Refresh();


        }

        public override void OnCloseUI()
        {
            base.OnCloseUI();


        }


        #endregion
    }
}
