/*
 * Builds a GM panel in which each section sends one request over TCP for a target player when its
 * confirm button is pressed. The target player's id comes from one shared input field, and each
 * section adds its own inputs. OnInitUI finds the panel's children and builds one helper per
 * section; each helper hooks its own button in its constructor. OnInitUI also registers a handler
 * for each matching server reply, which only shows a success or failure alert. Helpers keep a
 * reference to this window and read its shared id field at click time. Opening the panel also
 * opens GoldBar_Window, and closing it closes that window.
 */
using GameFramework;
using GameMain;
using GameMain.Msg;
using GameMain.Net;
using System;
using System.Timers;
using UnityEngine;

namespace HotFix
{
    /// <summary>
    /// Owns the shared player id field and one helper per section; the helpers are plain nested
    /// classes, not components, and do their work only through the button listeners they add.
    /// </summary>
    public class GmTool_Window : UIWindowBase
    {
        public GameObject m_go_ban;
        public GmGold m_gmgold;
        public GmProp m_gmprop;
        public GmEmail m_gmemail;
        public GmRank m_GmRank;
        public DailyMoney m_DailyMoney;
        public GmGiftBox m_GmGiftBox;
        public GMGuide m_GMGuide;
        public UnityEngine.UI.Button m_bt_cancle;
        /// <summary>
        /// Shared target player id; every section runs uint.Parse on its text when its button is
        /// clicked, so an empty, negative or non-numeric entry throws inside the listener and that
        /// request is never sent.
        /// </summary>
        public UnityEngine.UI.InputField m_ipf_id;
        //////////////////////////////////////////////////////////////////////////
        /// GM 生成邮件奖励内容
        public Item_Msg Create(int id, int nub)
        {
            // Packs one mail reward entry; GmEmail calls it once per id,count pair it parses, so
            // Create(1001, 5) gives an item with Id 1001 and Nub 5.
            return new Item_Msg()
            {
                Id = id,
                Nub = nub
            };
        }

        public override void OnInitUI(GameObject go, uint id, GameMain.UI.UIType uitp, string UIName)
        {
            base.OnInitUI(go, id, uitp, UIName);

            m_go_ban = UIGo.FindChild("img_ban");
            // Found under img_ban; the helpers do not copy this field, they read its text through
            // their window reference each time a button is clicked.
            m_ipf_id = m_go_ban.GetComponentInChildren<UnityEngine.UI.InputField>("ipf_id");
            
            // Each section is a child of img_ban found by name; its helper is given that child and
            // this window, looks up its own controls inside the child and wires its confirm button
            // right away.
            GameObject go_child = m_go_ban.FindChild("go_gold");
            m_gmgold = new GmGold(go_child, this);

            go_child = m_go_ban.FindChild("go_prop");
            m_gmprop = new GmProp(go_child, this);

            go_child = m_go_ban.FindChild("go_email");
            m_gmemail = new GmEmail(go_child, this);


            go_child = m_go_ban.FindChild("go_rank");
            m_GmRank = new GmRank(go_child, this);

            go_child = m_go_ban.FindChild("go_dailymoney");
            m_DailyMoney = new DailyMoney(go_child, this);

            go_child = m_go_ban.FindChild("go_guide");
            m_GMGuide = new GMGuide(go_child, this);

            go_child = m_go_ban.FindChild("go_giftbox");
            m_GmGiftBox = new GmGiftBox(go_child, this);

            m_bt_cancle = m_go_ban.GetComponentInChildren<UnityEngine.UI.Button>("bt_cancle");
            // The cancel button only closes the panel; no request is sent from it.
            m_bt_cancle.onClick.AddListener(() =>
            {
                Close();
            }
            );

            // Every reply handler deserializes its own response type and treats MResult above zero
            // as success; zero or a negative value shows the failure alert. Handlers match only
            // the message id and do not know which click caused the reply.
            AddTcpEvent(NetMsgEnum.SC_SetGiftBox_Reward, (MsgBase ma, object obj) =>
            {
                SetGiftBox_Reward_Res setgiftbox_res = ma.Deserialize<SetGiftBox_Reward_Res>();
                if (setgiftbox_res.MResult > 0)
                {
                    HotFixCommon.Instance.AlertText("Sucess");
                }
                else
                {
                    HotFixCommon.Instance.AlertText("faied");
                }
            }
            );

            // Reply to GMGuide's CS_SetUserGuide request.
            AddTcpEvent(NetMsgEnum.SC_SetUserGuide, (MsgBase ma, object obj) =>
            {
                SetUserGuide_Res setguide_res = ma.Deserialize<SetUserGuide_Res>();
                if (setguide_res.MResult > 0)
                {
                    HotFixCommon.Instance.AlertText("Sucess");
                }
                else
                {
                    HotFixCommon.Instance.AlertText("faied");
                }
            }
            );    

            // Reply to GmGold's CS_Gold request; the alert does not say which gold type was
            // changed.
            AddTcpEvent(NetMsgEnum.SC_Gold, (MsgBase ma, object obj) =>
            {
                Set_Gold_Res setgold_res = ma.Deserialize<Set_Gold_Res>();
                if (setgold_res.MResult > 0)
                {
                    HotFixCommon.Instance.AlertText("Sucess");
                }
                else
                {
                    HotFixCommon.Instance.AlertText("faied");
                }
            }
            );

            // Reply to GmProp's CS_Set_Prop request.
            AddTcpEvent(NetMsgEnum.SC_Prop, (MsgBase ma, object obj) => 
            {
                Set_Prop_Res set_Prop_Res = ma.Deserialize<Set_Prop_Res>();
                if (set_Prop_Res.MResult > 0)
                {
                    HotFixCommon.Instance.AlertText("Sucess");
                }
                else
                {
                    HotFixCommon.Instance.AlertText("faied");
                }
            }
            );

            // Reply to GmEmail's CS_Add_Mail request; the same alert is shown whatever items were
            // attached.
            AddTcpEvent(NetMsgEnum.SC_Add_Mail, (MsgBase ma, object obj) =>
            {
                Add_Mail_Res add_mail_reg = ma.Deserialize<Add_Mail_Res>();
                if (add_mail_reg.MResult > 0)
                {
                    HotFixCommon.Instance.AlertText("Sucess");
                }
                else
                {
                    HotFixCommon.Instance.AlertText("faied");
                }
            });

            // Reply to GmRank's CS_Set_RankStar request.
            AddTcpEvent(NetMsgEnum.SC_Set_RankStar, (MsgBase ma, object obj) => {
                Set_RankStar_Res Set_RankStar_Res = ma.Deserialize<Set_RankStar_Res>();
                if (Set_RankStar_Res.MResult > 0)
                {
                    HotFixCommon.Instance.AlertText("Sucess");
                }
                else
                {
                    HotFixCommon.Instance.AlertText("faied");
                }
            }
            );
            // Reply to DailyMoney's request; like the others it only alerts and changes no panel
            // state.
            AddTcpEvent(NetMsgEnum.SC_SetDailyLimitMoney, (MsgBase ma, object obj) => {
                SetDailyLimitMoney_Res setdailymoney_res = ma.Deserialize<SetDailyLimitMoney_Res>();
                if (setdailymoney_res.MResult > 0)
                {
                    HotFixCommon.Instance.AlertText("Sucess");
                }
                else
                {
                    HotFixCommon.Instance.AlertText("faied");
                }
            }
            );
        }

        /// <summary>
        /// No per-frame work; everything here is driven by button clicks and server replies.
        /// </summary>
        public override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
        }

        public override void OnOpenUI()
        {
            base.OnOpenUI();
            // Opens the gold and diamond bar as a normal window next to the panel; OnCloseUI
            // closes it again, so the two are shown and hidden together.
            UIManager.Instance.OpenUIWindow<GoldBar_Window>(GameMain.UI.UIType.UI_NormalWindow);
        }

        public override void OnCloseUI()
        {
            base.OnCloseUI();
            UIManager.Instance.CloseUIWindow<GoldBar_Window>();
        }


        /// <summary>
        /// Sends a rank star value: MId comes from the window's shared id field and MIstar from
        /// this section's ipf_nub.
        /// </summary>
        public class GmRank
        {
            private GameObject m_go;
            public GmTool_Window m_gmtool_wd;
            public UnityEngine.UI.Button m_bt_confirm;
            public UnityEngine.UI.InputField m_ipf_id;
            public UnityEngine.UI.InputField m_ipf_nub;
            public GmRank(GameObject go, GmTool_Window gmtool_wd)
            {
                m_go = go;
                m_gmtool_wd = gmtool_wd;

                m_ipf_nub = m_go.GetComponentInChildren<UnityEngine.UI.InputField>("ipf_nub");
                m_ipf_id = m_go.GetComponentInChildren<UnityEngine.UI.InputField>("ipf_id");


                m_bt_confirm = m_go.GetComponentInChildren<UnityEngine.UI.Button>("bt_confirm");
                m_bt_confirm.onClick.AddListener(() =>
                {
                    Set_RankStar_Req set_RankStar_Req = new Set_RankStar_Req();
                    // Both values are parsed at click time; a blank or non-numeric entry in either
                    // field makes Parse throw, so the message is never built or sent.
                    set_RankStar_Req.MId = uint.Parse(gmtool_wd.m_ipf_id.text);
                    set_RankStar_Req.MIstar = int.Parse(m_ipf_nub.text);
                    
                    // The request is wrapped with its CS message id and sent with SendLockMsg; the
                    // answer arrives through the SC_Set_RankStar handler registered in OnInitUI.
                    Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.SendLockMsg(MsgBase.CreateMsgBase(NetMsgEnum.CS_Set_RankStar, set_RankStar_Req));
                });


            }
        }

        /// <summary>
        /// Sets a prop count. This section's own ipf_id supplies the prop id, while the player id
        /// still comes from the window's shared field.
        /// </summary>
        public class GmProp
        {
            private GameObject m_go;
            public GmTool_Window m_gmtool_wd;
            public UnityEngine.UI.Button m_bt_confirm;
            public UnityEngine.UI.InputField m_ipf_id;
            public UnityEngine.UI.InputField m_ipf_nub;
            public GmProp(GameObject go, GmTool_Window gmtool_wd)
            {
                m_go = go;
                m_gmtool_wd = gmtool_wd;

                m_bt_confirm = m_go.GetComponentInChildren<UnityEngine.UI.Button>("bt_confirm");
                m_ipf_nub = m_go.GetComponentInChildren<UnityEngine.UI.InputField>("ipf_nub");
                m_ipf_id = m_go.GetComponentInChildren<UnityEngine.UI.InputField>("ipf_id");

                m_bt_confirm.onClick.AddListener(() =>
                {
                    Set_Prop_Req set_Prop_Req = new Set_Prop_Req();
                    // For example, a prop field of 3, a player field of 10001 and a count field of
                    // 50 send MPropId 3, MId 10001 and MPropNub 50.
                    set_Prop_Req.MPropId = int.Parse(m_ipf_id.text );
                    set_Prop_Req.MId = uint.Parse(gmtool_wd.m_ipf_id.text);
                    set_Prop_Req.MPropNub = int.Parse(m_ipf_nub.text);
                    
                    Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.SendLockMsg(MsgBase.CreateMsgBase(NetMsgEnum.CS_Set_Prop, set_Prop_Req));
                });
            }
        }

        /// <summary>
        /// Sends a daily money limit for the target player, parsed as an int from ipf_nub into
        /// MMoney.
        /// </summary>
        public class DailyMoney
        {
            private GameObject m_go;
            public GmTool_Window m_gmtool_wd;
            public UnityEngine.UI.Button m_bt_confirm;
            public UnityEngine.UI.InputField m_ipf_nub;
            public DailyMoney(GameObject go, GmTool_Window gmtool_wd)
            {
                m_go = go;
                m_gmtool_wd = gmtool_wd;

                m_bt_confirm = m_go.GetComponentInChildren<UnityEngine.UI.Button>("bt_confirm");
                m_ipf_nub = m_go.GetComponentInChildren<UnityEngine.UI.InputField>("ipf_nub");

                m_bt_confirm.onClick.AddListener(() =>
                {
                    SetDailyLimitMoney_Req SetDailyLimitMoney_Req = new SetDailyLimitMoney_Req();

                    SetDailyLimitMoney_Req.MId = uint.Parse(gmtool_wd.m_ipf_id.text);
                    SetDailyLimitMoney_Req.MMoney = int.Parse(m_ipf_nub.text);

                    Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.SendLockMsg(MsgBase.CreateMsgBase(NetMsgEnum.CS_SetDailyLimitMoney, SetDailyLimitMoney_Req));
                }
                );
            }
        }

        /// <summary>
        /// Sends a guide value for the target player, parsed as an int from ipf_nub into MIguide.
        /// </summary>
        public class GMGuide
        {
            private GameObject m_go;

            public UnityEngine.UI.InputField m_ipf_nub ;
            public UnityEngine.UI.Button m_bt_confirm;
            public GmTool_Window m_gmtool_wd;

            public GMGuide(GameObject go, GmTool_Window gmtool_wd)
            {
                m_go = go;
                m_gmtool_wd = gmtool_wd;
                m_bt_confirm = m_go.GetComponentInChildren<UnityEngine.UI.Button>("bt_confirm");
                m_ipf_nub = m_go.GetComponentInChildren<UnityEngine.UI.InputField>("ipf_nub");
                m_bt_confirm.onClick.AddListener(() =>
                {
                    SetUserGuide_Req set_Guide_Req = new SetUserGuide_Req();

                    set_Guide_Req.MId = uint.Parse(gmtool_wd.m_ipf_id.text);
                    set_Guide_Req.MIguide = int.Parse(m_ipf_nub.text);

                    Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.SendLockMsg(MsgBase.CreateMsgBase(NetMsgEnum.CS_SetUserGuide, set_Guide_Req));
                }
                );
            }
        }

        /// <summary>
        /// Sets the amount of one of two gold types for the target player; the dropdown picks the
        /// type and ipf_nub gives MGoldNub.
        /// </summary>
        public class GmGold
        {
            private GameObject m_go;
            public GmTool_Window m_gmtool_wd;
            public UnityEngine.UI.Dropdown m_dp_gold;
            public UnityEngine.UI.Button m_bt_confirm;
            public UnityEngine.UI.InputField m_ipf_nub;
            public GmGold(GameObject go, GmTool_Window gmtool_wd)
            {
                m_go = go;
                m_gmtool_wd = gmtool_wd;

                m_dp_gold = m_go.GetComponentInChildren<UnityEngine.UI.Dropdown>("dp_gold");
                m_bt_confirm = m_go.GetComponentInChildren<UnityEngine.UI.Button>("bt_confirm");
                m_ipf_nub = m_go.GetComponentInChildren<UnityEngine.UI.InputField>("ipf_nub");
                m_bt_confirm.onClick.AddListener(() => 
                {
                    Set_Gold_Req set_Gold_Req = new Set_Gold_Req();
                    // The type starts at 1. Dropdown index 0 keeps 1, and any other index gives 2,
                    // so a third dropdown option would also send 2.
                    set_Gold_Req.MGoldType = 1;
                    if (m_dp_gold.value == 0)
                    {
                        set_Gold_Req.MGoldType = 1;
                    }
                    else
                    {
                        set_Gold_Req.MGoldType = 2;
                    }
                    set_Gold_Req.MId = uint.Parse(gmtool_wd.m_ipf_id.text);
                    set_Gold_Req.MGoldNub = int.Parse(m_ipf_nub.text);

                    Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.SendLockMsg(MsgBase.CreateMsgBase(NetMsgEnum.CS_Gold, set_Gold_Req));
                }
                );
            }
        }

        /// <summary>
        /// Sends a gift box reward change using only the player id as input; the GiftBox payload
        /// always carries MTDaliybox -1, and its other fields keep the values set by its
        /// constructor.
        /// </summary>
        public class GmGiftBox
        {
            private GameObject m_go;
            public GmTool_Window m_gmtool_wd;
            public UnityEngine.UI.Button m_bt_confirm;
            public GmGiftBox(GameObject go, GmTool_Window gmtool_wd)
            {
                m_go = go;
                m_gmtool_wd = gmtool_wd;

                m_bt_confirm = m_go.GetComponentInChildren<UnityEngine.UI.Button>("bt_confirm");
                m_bt_confirm.onClick.AddListener(() =>
                {
                    SetGiftBox_Reward_Req SetGiftBox_Reward_Req = new SetGiftBox_Reward_Req();
                    SetGiftBox_Reward_Req.MId = uint.Parse(gmtool_wd.m_ipf_id.text);
                    SetGiftBox_Reward_Req.MGiftBox = new GiftBox();
                    SetGiftBox_Reward_Req.MGiftBox.MTDaliybox = -1;
                    Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.SendLockMsg(MsgBase.CreateMsgBase(NetMsgEnum.CS_SetGiftBox_Reward, SetGiftBox_Reward_Req));
                });
            }
        }

        /// <summary>
        /// Adds a mail for the target player; its type comes from the dropdown and its reward items
        /// are parsed from one text field.
        /// </summary>
        public class GmEmail
        {
            private GameObject m_go;
            public GmTool_Window m_gmtool_wd;
            public UnityEngine.UI.Dropdown m_dp_email;
            public UnityEngine.UI.Button m_bt_confirm;
            public UnityEngine.UI.InputField m_ipf_item;
            public GmEmail(GameObject go, GmTool_Window gmtool_wd)
            {
                m_go = go;
                m_gmtool_wd = gmtool_wd;

                m_dp_email = m_go.GetComponentInChildren<UnityEngine.UI.Dropdown>("dp_email");
                m_bt_confirm = m_go.GetComponentInChildren<UnityEngine.UI.Button>("bt_confirm");
                m_ipf_item = m_go.GetComponentInChildren<UnityEngine.UI.InputField>("ipf_nub");
                m_bt_confirm.onClick.AddListener(() =>
                {
                    Add_Mail_Req Add_Mail_Req = new Add_Mail_Req();
                    Add_Mail_Req.MMailMsg = new Mail_Msg();

                    // Dropdown index 0 sends MailBase.C_Type_Rank as the mail type; any other
                    // index sends -1.
                    if (m_dp_email.value == 0)
                    {
                        Add_Mail_Req.MMailMsg.MMailType = MailBase.C_Type_Rank;
                    }
                    else
                    {
                        Add_Mail_Req.MMailMsg.MMailType = -1;
                    }

                    // Items are written as id,count pairs joined by '|'. For example,
                    // "1001,5|1002,3" splits into two parts and adds items (1001,5) and (1002,3).
                    // An empty field or a part without a comma makes int.Parse or the s[1] lookup
                    // throw, so nothing is sent.
                    string[] t = m_ipf_item.text.Split('|');

                    for (int i = 0; i < t.Length; i++)
                    {
                        string[] s = t[i].Split(',');
                        Item_Msg itm = gmtool_wd.Create(int.Parse(s[0]), int.Parse(s[1]));

                        Add_Mail_Req.MMailMsg.ListItems.Add(itm);
                    }

                    // The player id is parsed after the items, so a bad id throws even when every
                    // item parsed; either way the message is not sent.
                    Add_Mail_Req.MId = uint.Parse(gmtool_wd.m_ipf_id.text);
                    Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.SendLockMsg(MsgBase.CreateMsgBase(NetMsgEnum.CS_Add_Mail, Add_Mail_Req));
                }
                );
            }
        }

    }
}
