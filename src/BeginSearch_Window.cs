/*
 * Drives the matchmaking search screen from the moment a search opens until the game loads. On
 * open it resets to Matching_Idle and shows the local player's desk against a cycling opponent
 * placeholder. Server messages then move it forward: ConfirmMatching_Req sets Matching_Confirm and
 * locks the cancel button. CreateRoom_Req sends the confirmation reply and then either starts
 * Procedure_Game on this client (main server) or connects over KCP to the given room. Both paths
 * end in FinishMatch, which sets Matching_Finish and plays a timed effect sequence that ends in a
 * scene change. m_MatchingState is shared by the timers and OnUpdate, which close the window while
 * the search is idle or unfinished.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GameMain;
using GameMain.UI;
using GameMain.Net;
using GameMain.LockStep.Matching;
using GameFramework;
using Coffee.UIExtensions;
using DG.Tweening;
using Msg = GameMain.Msg;
using msg_enum = GameMain.NetMsgEnum;
namespace HotFix
{
    public class BeginSearch_Window : UIWindowBase
    {
        public override void OnInitUI(GameObject go, uint id, UIType uitp, string UIName)
        {
            base.OnInitUI(go, id, uitp, UIName);
            m_go_ban = UIGo.FindChild("img_ban");
            m_bt_cancle = m_go_ban.transform.Find("bt_cancle").GetComponent<Button>();
            m_canvas_desk = m_go_ban.transform.Find("desk_canvas").GetComponent<Canvas>();
            // The desk canvas sorts five above the window so the desks and effects draw on top of
            // it.
            m_canvas_desk.sortingOrder = SortingOrder + 5;
            m_Ator_ban = m_go_ban.GetComponent<Animator>();

            // Each Desk_Tv wraps one side's desk: desk1 is always the local player and desk2 is
            // the opponent.
            m_desk_tv1 = new Desk_Tv(m_go_ban.FindChild("desk_canvas/img_desk1"));
            m_desk_tv2 = new Desk_Tv(m_go_ban.FindChild("desk_canvas/img_desk2"));

            m_img_vs = m_go_ban.GetComponentInChildren<Image>("desk_canvas/img_vs");
            m_go_pos1 = m_go_ban.FindChild("desk_canvas/go_pos1");
            m_go_pos2 = m_go_ban.FindChild("desk_canvas/go_pos2");

            ptc_kuang_1 = m_go_ban.GetComponentInChildren<PtcEftShow>("p_pipeikuang1_1");
            ptc_kuang_2 = m_go_ban.GetComponentInChildren<PtcEftShow>("p_pipeikuang1_2");
            ptc_lighting_boom = m_go_ban.GetComponentInChildren<PtcEftShow>("p_pipeikuang4");
            ptc_maching = m_go_ban.GetComponentInChildren<PtcEftShow>("p_pipeikuang3_1");
            m_lighting1 = m_go_ban.GetComponentInChildren<UVChainLightning>("lighting1/line_render");
            m_lighting2 = m_go_ban.GetComponentInChildren<UVChainLightning>("lighting2/line_render");

            // Cancel only sends ExitMatching_Req. The window closes later, when ExitMatching_Res
            // reports success. The match type comes from the open Matching_Window, and if that
            // window is absent nothing is sent.
            m_bt_cancle.onClick.AddListener(() =>
            {
                PlayAniu1_2_Sound();
                var window = UIManager.Instance.GetUI<Matching_Window>();
                if (window == null)
                    return;
                Msg.ExitMatching_Req req = new Msg.ExitMatching_Req();
                req.MUid = SyncData.Instance.m_VUserData_Msg.Value.Id;
                req.MMatchingType = window.m_Select_MatchingType;

                NetWorkManagerComponent.Instance.TcpNetWorkManager.SendLockMsg(MsgBase.CreateMsgBase(msg_enum.ExitMatching_Req, req));
            });

            AddTcpEvent(msg_enum.ExitMatching_Res, (a, obj) =>
            {
                DebugHandler.Log("ExitMatching_Res");
                Msg.ExitMatching_Res res = a.Deserialize<Msg.ExitMatching_Res>();
                // Only a positive MResult closes the window. Zero or negative leaves the search
                // running.
                if (res.MResult > 0)
                {
                    UIManager.Instance.CloseUIWindow(this);
                }
            });
            AddTcpEvent(msg_enum.ConfirmMatching_Req, (a, obj) =>
            {
                DebugHandler.Log("ConfirmMatching_Req");
                Msg.ConfirmMatching_Req req = a.Deserialize<Msg.ConfirmMatching_Req>();

                // Disabling the Button component stops it from reacting to clicks. OnOpenUI turns
                // it back on for the next search.
                m_bt_cancle.enabled = false;
                m_MatchingState = MatchingState.Matching_Confirm;
                // If the match has not reached Matching_Finish when this 10 trigger fires and the
                // window is still active, the search is abandoned and the window closes.
                TriggerManagerComponent.Instance.TriggerManager.TimeTriggerRoot.StartTmTg(10, (arg1, arg2) =>
                {
                    if (GetActive() && m_MatchingState != MatchingState.Matching_Finish)//匹配不成功
                    {
                        this.Close();
                    }
                });
            });

            AddTcpEvent(msg_enum.CreateRoom_Req, (a, obj) =>
            {
                DebugHandler.Log("CreateRoom_Req");
                var window = UIManager.Instance.GetUI<Matching_Window>();

                // Without a Matching_Window the handler returns before replying or reading the
                // room request.
                if (window == null)
                    return;
                {//确认匹配 
                    // The reply is always a confirmation (MResult 1). For PK2V2 and PK3V3 it also
                    // calls TryConsume(1, 150) and raises the bag change event. This happens
                    // before req.MResult is read, so it runs even when the room request then
                    // reports a negative result.
                    Msg.ConfirmMatching_Res res = new Msg.ConfirmMatching_Res();
                    res.MResult = 1;
                    res.MMatchingType = window.m_Select_MatchingType;
                    NetWorkManagerComponent.Instance.TcpNetWorkManager.SendReplyMsg(MsgBase.CreateMsgBase(msg_enum.ConfirmMatching_Res, res));
                    if (res.MMatchingType == (int)MatchingType.PK2V2 || res.MMatchingType == (int)MatchingType.PK3V3)
                    {
                        SyncData.Instance.TryConsume(1, 150);
                        SyncData.Instance.m_VBag_Msg.ValueChangeAct();
                    }

                }
                Msg.CreateRoom_Req req = a.Deserialize<Msg.CreateRoom_Req>();
                // A negative result means no room was given, and the search window closes.
                if (req.MResult < 0)
                {
                    DebugHandler.Log("没有足够的房间");
                    this.Close();
                    return;
                }
                // Main server type: after the 10 trigger, the game procedure is created and
                // entered on this client, fed the start data, and FinishMatch plays the match
                // animation.
                if (req.MServerType == (int)Msg.EnumSvrType.Main)
                {
                    TriggerManagerComponent.Instance.TriggerManager.TimeTriggerRoot.StartFmTg(10, (arg1, arg2) =>
                        {
                            var procedure = ProcedureManagerComponent.Instance.ProcedureManager.Fsm;
                            // Guards against a second CreateRoom_Req creating the Procedure_Game
                            // state twice.
                            if (procedure.IsInState<Procedure_Game>())
                            {
                                DebugHandler.Log("Already .create Procedure_Game");
                                return;
                            }
                            Procedure_Game procedure_Game = new Procedure_Game();
                            procedure_Game.IServer_Type = (int)Msg.EnumSvrType.Main;
                            procedure.CreateFsmState<Procedure_Game>(procedure_Game);
                            procedure.ChangeState<Procedure_Game>();
                            procedure_Game.SetLoadData(null, req.MStartGameData);

                            this.FinishMatch(req.MStartGameData);
                        });
                }
                else
                {
                    // For other server types the client connects over KCP to the room's IP and
                    // port, identified by its user id. int.Parse throws a FormatException if MPort
                    // is not numeric.
                    NetWorkManagerComponent.Instance.KcpNetWorkManager.StartConnect(req.MIp, int.Parse(req.MPort), SyncData.Instance.m_VUserData_Msg.Value.Id.ToString());
                    //连接成功 等待主控机发送游戏开始
                    TriggerManagerComponent.Instance.TriggerManager.TimeTriggerRoot.StartFmTg(30, (arg1, arg2) =>
                    {
                        // After the 30 trigger, EnterRoom_Req is sent over KCP and the animation
                        // runs. This code does not wait for a connection result.
                        Msg.EnterRoom_Req enter_req = new Msg.EnterRoom_Req();
                        enter_req.MUid = SyncData.Instance.m_VUserData_Msg.Value.Id;
                        NetWorkManagerComponent.Instance.KcpNetWorkManager.KcpPeer.KcpSend(MsgBase.CreateMsgBase(NetMsgEnum.EnterRoom_Req, enter_req));
                        this.FinishMatch(req.MStartGameData);
                    });
                }
            });
        }
        /// <summary>
        /// Declared but not read or written anywhere shown.
        /// </summary>
        protected Msg.EnterMatching_Req m_EnterMatching_Req;

        GameObject m_go_pos1;
        GameObject m_go_pos2;
        GameObject m_go_ban;
        Button m_bt_cancle;

        Desk_Tv m_desk_tv1, m_desk_tv2;

        Image m_img_vs;

        Canvas m_canvas_desk;
        /// <summary>
        /// Only Matching_Idle lets the inactivity check in Check_Search_Update close the window.
        /// Only Matching_Finish stops the confirm timer from closing it.
        /// </summary>
        protected MatchingState m_MatchingState;

        protected readonly uint Matching_Confirm_Time = 5;//玩家确认匹配时间
        /// <summary>
        /// Compared against TotalSeconds, so the limit is 15 seconds.
        /// </summary>
        protected readonly uint TMatching_Active_Time = 15;//匹配前玩家无mcount心跳时间 视作匹配失败 需要drop他 
        private Animator m_Ator_ban;

        private PtcEftShow ptc_kuang_1, ptc_kuang_2;
        private PtcEftShow ptc_lighting_boom;
        private PtcEftShow ptc_maching;

        private UVChainLightning m_lighting1, m_lighting2;
        /// <summary>
        /// The two lightning lines start 200 units left and right of centre and meet at the origin
        /// in MatchingAct.
        /// </summary>
        private Vector3 V3_Light_Left = new Vector3(-200, 0, 0);
        private Vector3 V3_Light_Right = new Vector3(200, 0, 0);
        private Vector3 V3_Light_Target = new Vector3(0, 0, 0);

        /// <summary>
        /// Groups one desk's border image, TV icon effect and name text so that both desks can be
        /// driven the same way.
        /// </summary>
        public class Desk_Tv
        {
            public GameObject m_go;
            public Image m_img_boder;
            public UIEft_TV m_eft_tv;
            public Text m_text_name;

            public Desk_Tv(GameObject go)
            {
                m_go = go;
                m_img_boder = m_go.GetComponentInChildren<Image>("img_border");
                m_eft_tv = m_go.GetComponentInChildren<UIEft_TV>("img_icon");
                m_text_name = go.GetComponentInChildren<Text>("text_name");
                // Links the name component to the TV effect, so MatchingAct can call SetFinish on
                // it through m_eft_tv.
                m_eft_tv.UIEft_TVName = m_text_name.gameObject.GetComponent<UIEft_TVName>();
            }

            public void SetKuang(Sprite sp)
            {
                this.m_img_boder.sprite = sp;
            }
        }

        public enum MatchingState
        {
            /// <summary>
            /// Values run 1, 2, 3, so a default zero is none of them until OnOpenUI sets Idle.
            /// </summary>
            Matching_Idle = 1,//放下匹配界面无操作
            Matching_Confirm,//已经匹配成功 且确认了匹配弹出确认提示
            Matching_Finish,//匹配成功 确认 初始化完毕 进入战斗 等待战斗开始
        }

        /// <summary>
        /// Called from OnCloseUI so that both TV effects stop when the window closes.
        /// </summary>
        public void CloseTv()
        {
            m_desk_tv1.m_eft_tv.CloseTvChange();
            m_desk_tv2.m_eft_tv.CloseTvChange();
        }

        /// <summary>
        /// 隐藏所有特效
        /// </summary>
        public void HideAllPtc()
        {
            // Restores the searching look for reuse. Desk1 shows the player's own name and head
            // sprite 1. Desk2 shows text 4 and cycles through the head sprites.
            m_desk_tv1.m_text_name.text = SyncData.Instance.m_VUserData_Msg.Value.Name;
            m_desk_tv2.m_text_name.text = GetText(4);
            m_desk_tv1.m_eft_tv.Idle_St(TInstance<GameCommon>.Instance.GetHeadSprite(1));
            m_desk_tv2.m_eft_tv.Matching_St(TInstance<GameCommon>.Instance.GetHeadSprites());

            // All match effects and the VS image are hidden, and they reappear step by step in
            // MatchingAct.
            ptc_kuang_1.SetActive(false);
            ptc_kuang_2.SetActive(false);
            m_lighting1.SetActive(false);
            m_lighting2.SetActive(false);
            ptc_lighting_boom.SetActive(false);
            ptc_maching.SetActive(false);
            m_img_vs.SetActive(false);

            // Both borders go back to the same neutral sprite 7000 until SetTV_Kuang colours them
            // by camp.
            m_desk_tv1.SetKuang(TInstance<GameCommon>.Instance.GetSprite(7000));
            m_desk_tv2.SetKuang(TInstance<GameCommon>.Instance.GetSprite(7000));
            m_Ator_ban.Play("appear");
        }
        /// <summary>
        /// 匹配到后 设置双方牌桌的边框颜色
        /// </summary>
        /// <param name="camp"></param>
        private void SetTV_Kuang(int camp)
        {
            // Any camp other than CampA takes the else branch, which swaps sprites 7001 and 7002
            // between the two desks.
            if (camp == (int)CarmpType.CampA)
            {
                m_desk_tv1.SetKuang(TInstance<GameCommon>.Instance.GetSprite(7001));
                m_desk_tv2.SetKuang(TInstance<GameCommon>.Instance.GetSprite(7002));
            }
            else
            {
                m_desk_tv1.SetKuang(TInstance<GameCommon>.Instance.GetSprite(7002));
                m_desk_tv2.SetKuang(TInstance<GameCommon>.Instance.GetSprite(7001));

            }
        }
        /// <summary>
        /// 设置我方/敌方的光效位置
        /// </summary>
        /// <param name="camp"></param>
        private void SetTV_Pt(int camp)
        {
            // Swaps which marker position each frame effect uses, depending on whether the player
            // is in CampA.
            if (camp == (int)CarmpType.CampA)
            {
                this.ptc_kuang_1.transform.localPosition = m_go_pos1.transform.localPosition;
                this.ptc_kuang_2.transform.localPosition = m_go_pos2.transform.localPosition;
            }
            else
            {
                this.ptc_kuang_1.transform.localPosition = m_go_pos2.transform.localPosition;
                this.ptc_kuang_2.transform.localPosition = m_go_pos1.transform.localPosition;
            }

        }
        private void SetLight(int camp)
        {
            // Follows the same swap as SetTV_Kuang: for CampA, lighting1 gets colour 0 and
            // lighting2 gets colour 1, and other camps reverse this.
            if (camp == (int)CarmpType.CampA)
            {
                m_lighting1.SetColor(TInstance<HotFixCommon>.Instance.GetTV_Color(0));
                m_lighting2.SetColor(TInstance<HotFixCommon>.Instance.GetTV_Color(1));
            }
            else
            {
                m_lighting2.SetColor(TInstance<HotFixCommon>.Instance.GetTV_Color(0));
                m_lighting1.SetColor(TInstance<HotFixCommon>.Instance.GetTV_Color(1));
            }
        }

        private void SetImgVs(int camp)
        {
            // The VS gradient uses the same colour-to-side mapping as SetLight, so its two ends
            // match the lightning colours.
            var gra = m_img_vs.GetComponent<UIGradient>();
            if (camp == (int)CarmpType.CampA)
            {
                gra.color1 = TInstance<HotFixCommon>.Instance.GetTV_Color(0);
                gra.color2 = TInstance<HotFixCommon>.Instance.GetTV_Color(1);
            }
            else
            {
                gra.color2 = TInstance<HotFixCommon>.Instance.GetTV_Color(0);
                gra.color1 = TInstance<HotFixCommon>.Instance.GetTV_Color(1);
            }
        }

        public void FinishMatch(Msg.StartGame_Data start_data)
        {
            m_MatchingState = MatchingState.Matching_Finish;
            // Reads exactly entries 0 and 1, so fewer than two players throws an out-of-range
            // exception. The local player is found by user id, and the other entry supplies the
            // opponent's head and name.
            var player1 = start_data.MLsGamePlayerData[0];
            var player2 = start_data.MLsGamePlayerData[1];
            if (player1.Id == SyncData.Instance.m_VUserData_Msg.Value.Id)
            {
                MatchingAct(player1.MIcon, player2.MIcon, player1.MCamp, player2.Name);
            }
            else
            {
                MatchingAct(player2.MIcon, player1.MIcon, player2.MCamp, player1.Name);
            }
            EffectManagerComponent.Instance.Vibrate();
        }
        /// <summary>
        /// 匹配动画
        /// </summary>
        /// <param name="head1"></param>
        /// <param name="head2"></param>
        /// <param name="camp"></param>
        /// <param name="strname"></param>
        public void MatchingAct(int head1, int head2, int camp, string strname)
        {
            // The sequence is cumulative: frame effects at 0.6 s, then borders, lightning and
            // sound at 1.0 s, the burst at 1.6 s, VS at 2.1 s, and the scene change at 4.1 s.
            m_desk_tv1.m_eft_tv.Close_St(TInstance<GameCommon>.Instance.GetHeadSprite(head1));
            m_desk_tv2.m_eft_tv.Close_St(TInstance<GameCommon>.Instance.GetHeadSprite(head2));
            m_desk_tv2.m_eft_tv.UIEft_TVName.SetFinish(strname);
            SetTV_Pt(camp);
            SetLight(camp);
            SetImgVs(camp);

            Sequence seq = DOTween.Sequence();

            seq.AppendInterval(0.6f);
            seq.AppendCallback(() =>
            {
                ptc_kuang_1.PlayEft();
                ptc_kuang_2.PlayEft();
            });
            seq.AppendInterval(0.4f);
            seq.AppendCallback(() =>
            {
                SetTV_Kuang(camp);
                this.m_lighting1.AppearAct(this.V3_Light_Left, this.V3_Light_Target, 0.5f);
                this.m_lighting2.AppearAct(this.V3_Light_Right, this.V3_Light_Target, 0.5f);
                PlaySoundEft(6311);
            });
            seq.AppendInterval(0.6f);
            seq.AppendCallback(() =>
            {
                PlaySoundEft(6312);
                ptc_lighting_boom.PlayEft();
            });
            seq.AppendInterval(0.5f);
            seq.AppendCallback(() =>
            {
                m_img_vs.SetActive(true);
                ptc_maching.PlayEft();
            });
            seq.AppendInterval(2f);
            seq.AppendCallback(() =>
            {
                // If no Procedure_Game exists, the window just closes without changing scene.
                var pd_game = TInstance<HotFixCommon>.Instance.Get_Procedure_Game();
                if (pd_game == null)
                {
                    this.Close();
                    return;
                }
                // After the scene change the window closes, all UI is hidden and the game
                // procedure starts loading.
                TInstance<HotFixCommon>.Instance.ChangeScene(() =>
                {
                    this.Close();
                    UIManager.Instance.SetAllUI(false);
                    if (pd_game != null)
                    {
                        pd_game.Load();
                    }
                });
            });
        }

        public override void OnDestoryUI()
        {
            base.OnDestoryUI();
        }

        public override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            this.Check_Search_Update(elapseSeconds, realElapseSeconds);
        }

        protected void Check_Search_Update(float elapseSeconds, float realElapseSeconds)
        {
            DebugHandler.Log("Check_Search_Update");
            // Measures the time since the TCP connection was last active. For example, 16 s with
            // no activity while still Idle reaches the 15-second limit and closes the search.
            var timeruning = DateTime.Now - NetWorkManagerComponent.Instance.TcpNetWorkManager.LastActiveTime;
            if (m_MatchingState == MatchingState.Matching_Idle && timeruning.TotalSeconds >= TMatching_Active_Time)
            {
                this.Close();
            }
        }
        public override void OnOpenUI()
        {
            base.OnOpenUI();
            // The window is reused between searches, so the cancel button, the Idle state and the
            // visuals are all reset on each open.
            m_bt_cancle.enabled = true;
            this.m_MatchingState = MatchingState.Matching_Idle;
            HideAllPtc();
            Play_Charu_Sound();
            DebugHandler.Log("OnOpenUI");
        }

        public override void OnCloseUI()
        {
            DebugHandler.Log("OnCloseUI");
            base.OnCloseUI();
            // The TV effects stop after the base close runs.
            CloseTv();
        }
    }
}
