/*
 * Runs the main-menu stage of the game. On initialization it opens the login window, starts
 * background audio and registers handlers on the app event pool and on the TCP and KCP network
 * managers' pools. Each network handler deserializes the incoming MsgBase into its response type,
 * then updates shared SyncData state, opens windows or drives the game and guide procedures. A
 * lazily created RootBehaviour owns the ScreenClickBv child: OnInit adds it and initializes the
 * root, OnUpdate ticks the root, OnEnter and OnLeave toggle the child's IsOpen flag, and OnDestroy
 * shuts the root. Settlement runs in stages: the battle-finish event sends GameOver_Req,
 * MakeSettlement_Req credits rewards and replies, and Room_GameOver_Res tears down the room
 * connection.
 */
using GameFramework;
using GameFramework.Fsm;
using GameMain;
using GameMain.Async;
using GameMain.Conf;
using GameMain.Msg;
using GameMain.Net;
using GameMain.SDK;
using GameMain.UI;
using System;
using UnityEngine;

namespace HotFix
{
    /// <summary>
    /// 主菜单流程
    /// </summary>
    public class Procedure_MainMenu : ProcedureBase
    {
        /// <summary>
        /// UI管理器
        /// </summary>
        private RootBehaviour<Procedure_MainMenu> m_Root_Bv;
        /// <summary>
        /// Creates the root on first access and returns that same instance afterwards, so OnInit,
        /// OnUpdate and OnDestroy all work on one shared root.
        /// </summary>
        public RootBehaviour<Procedure_MainMenu> Root_Bv
        {
            get
            {
                if (null == m_Root_Bv)
                {
                    m_Root_Bv = new RootBehaviour<Procedure_MainMenu>(this);
                }
                return m_Root_Bv;
            }
        }

        private ScreenClickBv m_ScreenClickBv;

        /// <summary>
        /// Stays null until OnInit runs, so OnEnter and OnLeave depend on OnInit having been called
        /// first.
        /// </summary>
        public ScreenClickBv ScreenClickBv
        {
            get
            {
                return m_ScreenClickBv;
            }
        }

        /// <summary>
        /// 流程管理器
        /// </summary> 
        private ProcedureManager ProcedureManager => HotFix.ProcedureManager.Instance;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="procedureOwner"></param>
        public override void OnInit(IFsm<ProcedureManager> procedureOwner)
        {
            base.OnInit(procedureOwner);
            // The click behaviour is created and added to the root before the root's Init is
            // called.
            m_ScreenClickBv = new ScreenClickBv();

            Root_Bv.Add(m_ScreenClickBv);

            Root_Bv.Init();

            //打开登录窗口  
            GameFramework.Singleton<UIManagerComponent>.Instance.GetUI<Login_Window>();
            GameFramework.Singleton<SoundManagerComponent>.Instance.SoundChannel_BK.Play(6000, true);

            //添加事件--------start------
            HotFixMain.EventMsgPool.AddEvent((uint)MyEnum.SendLoginMsg, (ob1, ob2) =>
            {
                // Both event arguments are ignored; the event only triggers the login request in
                // HotFixCommon.
                DebugHandler.Log("Send LoginMsg");
                TInstance<HotFixCommon>.Instance.LoginMsg();
            });

            // The TCP manager calls AlertNetWork through this callback; see that method for when a
            // window actually appears.
            GameFramework.Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.Act_AlertNet = AlertNetWork;

            //Tcp
            GameFramework.Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.EventMsgPool.AddEvent((uint)NetMsgEnum.Login_Res, Login_Res_Act);
            // NeedLogin_Msg either asks the SDK for an account or re-sends Login_Req, depending on
            // whether an account is already stored.
            GameFramework.Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.EventMsgPool.AddEvent((uint)NetMsgEnum.NeedLogin_Msg, NeedLogin_Act);
            GameFramework.Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.EventMsgPool.AddEvent((uint)NetMsgEnum.SetGuild_Res, SetGuild_Act);

            //Kcp
            GameFramework.Singleton<NetWorkManagerComponent>.Instance.KcpNetWorkManager.EventMsgPool.AddEvent((uint)NetMsgEnum.NeedEnterRoom_Req, NeedEnterRoom_Act);
            // Room entry uses KCP: NeedEnterRoom_Req makes this client send EnterRoom_Req, and
            // EnterRoom_Res creates the game procedure.
            GameFramework.Singleton<NetWorkManagerComponent>.Instance.KcpNetWorkManager.EventMsgPool.AddEvent((uint)NetMsgEnum.EnterRoom_Res, EnterRoom_Act);

            GameFramework.Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.EventMsgPool.AddEvent((uint)NetMsgEnum.GetBag_Res, GetBag_Act);
            GameFramework.Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.EventMsgPool.AddEvent((uint)NetMsgEnum.GetEmail_Res, GetEmail_Act);
            GameFramework.Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.EventMsgPool.AddEvent((uint)NetMsgEnum.ReadEmail_Res, ReadEmail_Act);
            GameFramework.Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.EventMsgPool.AddEvent((uint)NetMsgEnum.Get_GameInfo_Msg_Res, Get_GameInfo_Msg_Act);
            GameFramework.Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.EventMsgPool.AddEvent((uint)NetMsgEnum.GetRankStar_Res, GetRankStar_Act);
            GameFramework.Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.EventMsgPool.AddEvent((uint)NetMsgEnum.GetNextRankSettleTime_Res, GetNextRankSettleTime_Act);
            GameFramework.Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.EventMsgPool.AddEvent((uint)NetMsgEnum.GetTime_Res, GetTime_Act);

            // Settlement on TCP: MakeSettlement_Req carries the rewards and expects a
            // MakeSettlement_Res reply from this client.
            GameFramework.Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.EventMsgPool.AddEvent((uint)NetMsgEnum.MakeSettlement_Req, MakeSettlement_Act);
            GameFramework.Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.EventMsgPool.AddEvent((uint)NetMsgEnum.SendReplayData_Res, SendReplayData_Act);

            // The room's game-over result arrives over KCP, unlike the TCP settlement messages
            // above.
            GameFramework.Singleton<NetWorkManagerComponent>.Instance.KcpNetWorkManager.EventMsgPool.AddEvent((uint)NetMsgEnum.Room_GameOver_Res, GameOver_Act);

            //场上数据
            HotFixMain.EventMsgPool.AddEvent((uint)MyEnum.Moudle_BattleEntityGenFinish, Moudle_GameOver_Act);

            // The app-level GameOver event is routed to the in-game drops popup handler.
            HotFixMain.EventMsgPool.AddEvent((uint)MyEnum.GameOver, InGameDrops_Act);
        }

        /// <summary>
        /// 进入
        /// </summary>
        /// <param name="procedureOwner"></param>
        public override void OnEnter(IFsm<ProcedureManager> procedureOwner)
        {
            base.OnEnter(procedureOwner);
            // Screen clicks are handled only while this procedure is the active state; OnLeave
            // turns the flag off again.
            ScreenClickBv.IsOpen = true;
        }

        /// <summary>
        /// 逻辑更新
        /// </summary>
        /// <param name="procedureOwner"></param>
        /// <param name="elapseSeconds"></param>
        /// <param name="realElapseSeconds"></param>
        public override void OnUpdate(IFsm<ProcedureManager> procedureOwner, float elapseSeconds, float realElapseSeconds)
        {
            // Only the root behaviour is ticked here; base.OnUpdate is not called.
            Root_Bv.Update(elapseSeconds);
        }

        /// <summary>
        /// 离开
        /// </summary>
        /// <param name="procedureOwner"></param>
        /// <param name="isShutdown"></param>
        public override void OnLeave(IFsm<ProcedureManager> procedureOwner, bool isShutdown)
        {
            base.OnLeave(procedureOwner, isShutdown);
            ScreenClickBv.IsOpen = false;
        }

        /// <summary>
        /// 销毁
        /// </summary>
        /// <param name="procedureOwner"></param>
        public override void OnDestroy(IFsm<ProcedureManager> procedureOwner)
        {
            base.OnDestroy(procedureOwner);
            // Shuts the root, and with it every behaviour added during OnInit.
            Root_Bv.Shut();
        }

        /// <summary>
        /// net disconnect
        /// </summary>
        public void AlertNetWork()
        {
            // The disconnect alert is shown only while the state machine is in Procedure_Main. In
            // any other state this callback does nothing.
            if (GameFramework.Singleton<ProcedureManagerComponent>.Instance.ProcedureManager.IsInState<Procedure_Main>())
            {
                GameFramework.Singleton<UIManagerComponent>.Instance.OpenInstanceUIWindow<Alert_Net_Window>(UIType.TopLayer);
            }
        }


        //----------Network-------------------

        public void GetRankStar_Act(MsgBase ma, object obj)
        {
            GetRankStar_Res Msg = ma.Deserialize<GetRankStar_Res>();
            // The value is assigned first and ValueChangeAct is called second, so observers read
            // the new star count when they are notified.
            TInstance<SyncData>.Instance.m_IRank.Value = Msg.MStars;
            TInstance<SyncData>.Instance.m_IRank.ValueChangeAct();
        }
        public void Get_GameInfo_Msg_Act(MsgBase ma, object obj)
        {
            Get_GameInfo_Msg_Res Msg = ma.Deserialize<Get_GameInfo_Msg_Res>();
            TInstance<SyncData>.Instance.m_VGameInfo_Msg.Value = Msg.MGameInfoMsg;
            TInstance<SyncData>.Instance.m_VGameInfo_Msg.ValueChangeAct();
        }

        public void GetNextRankSettleTime_Act(MsgBase ma, object obj)
        {
            GetNextRankSettleTime_Res Msg = ma.Deserialize<GetNextRankSettleTime_Res>();

            // The DateTime(long) constructor treats MTime as a tick count, in 100-nanosecond units
            // counted from 0001-01-01.
            TInstance<SyncData>.Instance.m_NextRankSettleTime = new DateTime(Msg.MTime);
        }

        public void ReadEmail_Act(MsgBase ma, object obj)
        {
            ReadEmail_Res Msg = ma.Deserialize<ReadEmail_Res>();

            // A positive MResult means success. Only then is the mail at MIndex removed from the
            // cached list and observers notified.
            if (Msg.MResult > 0)
            {

                // MIndex is used directly as a list index; a value outside the list makes RemoveAt
                // throw ArgumentOutOfRangeException.
                TInstance<SyncData>.Instance.m_VEmail_Msg.Value.LsMails.RemoveAt(Msg.MIndex);
                TInstance<SyncData>.Instance.m_VEmail_Msg.ValueChangeAct();
                DebugHandler.Log("Read Success");
            }
            else
            {
                DebugHandler.Log("Read failed");
            }
        }

        public void GetEmail_Act(MsgBase ma, object obj)
        {
            GetEmail_Res Msg = ma.Deserialize<GetEmail_Res>();
            // The whole cached mail message is replaced only on a positive result; otherwise the
            // previous cache stays as it was.
            if (Msg.MResult > 0)
            {
                TInstance<SyncData>.Instance.m_VEmail_Msg.Value = Msg.MEmailMsg;
                TInstance<SyncData>.Instance.m_VEmail_Msg.ValueChangeAct();
            }
        }

        public void GetTime_Act(MsgBase ma, object obj)
        {
            GetTime_Res Msg = ma.Deserialize<GetTime_Res>();
            DateTime time = new DateTime(Msg.MTime);

            // Stores the server clock offset as server time minus local time. For example, if the
            // server ticks decode to 12:00:05 and DateTime.Now is 12:00:00, m_ServerTs becomes +5
            // seconds.
            TInstance<SyncData>.Instance.m_ServerTs = time - DateTime.Now;
        }

        /// <summary>
        /// 关卡内奖励弹窗
        /// </summary>
        /// <param name="psender"></param>
        /// <param name="param"></param>
        public void InGameDrops_Act(object psender, object param)
        {
            var procedure = TInstance<HotFixCommon>.Instance.Get_Procedure_Game();

            // Opens the popup only when a game procedure exists and its player is still running.
            // Stopping the player right after means a repeated GameOver event will not open a
            // second popup.
            if (null != procedure && !procedure.GamePlayer.IsStop)
            {
                UIManager.Instance.OpenInstanceUIWindow<InGameDrops_Window>(UIType.UI);

                procedure.GamePlayer.Stop();
            }
        }

        /// <summary>
        /// 战斗单位加载完成事件
        /// </summary>
        /// <param name="psender"></param>
        /// <param name="param"></param>
        public void Moudle_GameOver_Act(object psender, object param)
        {
            //判断是否在主流程
            var procedure = TInstance<HotFixCommon>.Instance.Get_Procedure_Game();
            // Everything in this block runs only while a game procedure exists; the guide-level
            // branch below is checked separately, so both can run.
            if (null != procedure)
            {
                procedure.GamePlayer.Stop();
                DebugHandler.Log("Moudle GameOver_Msg:");
                var req = new GameOver_Req();

                // The battle data comes from the event sender through an as-cast, so a sender of
                // any other type leaves MGameOverData null.
                req.MGameOverData = psender as GameOver_Data;
                req.MStartGameData = procedure.Cache_StartGame_Data;

                //判断输赢
                if (procedure.IServer_Type == (int)EnumSvrType.Main)
                {
                    // A game on the main server settles over TCP with a locked send; any other
                    // server type sends the same request over the room's KCP peer.
                    GameFramework.Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.SendLockMsg(MsgBase.CreateMsgBase((uint)NetMsgEnum.GameOver_Req, req));
                    DebugHandler.Log("主服务器结算");
                }
                else
                {
                    //发送结算消息到服务器
                    GameFramework.Singleton<NetWorkManagerComponent>.Instance.KcpNetWorkManager.KcpPeer.KcpSend(MsgBase.CreateMsgBase((uint)NetMsgEnum.GameOver_Req, req));
                    DebugHandler.Log("房间服务器结算");
                }

                // The state is marked GameOver only after the request has been sent.
                procedure.Game_St = Procedure_Game.PGame_St.GameOver;

                // Starts a one-shot time trigger with 5 as its time value. When it fires, it opens
                // the drops popup only if the game procedure is still active and the settlement
                // window has not appeared in the meantime.
                GameFramework.Singleton<TriggerManagerComponent>.Instance.TriggerManager.TimeTriggerRoot.StartTmTg(5, (obj1, obj2) =>
                {
                    if (TInstance<HotFixCommon>.Instance.IsIn_Procedure_Game() &&
                        !UIManager.Instance.IsActive<JieSuan_Window>())
                    {
                        UIManager.Instance.OpenInstanceUIWindow<InGameDrops_Window>(UIType.UI);
                    }
                }, null, null);
            }

            //向导关
            var guideProcedure = TInstance<HotFixCommon>.Instance.Get_Procedure_GameGuide();
            if (null != guideProcedure)
            {

                // Stops the guide game's player before switching from the guide game back to the
                // main menu.
                guideProcedure.GamePlayer.Stop();

                TInstance<HotFixCommon>.Instance.ChangeGuideGameToMainMenu();

            }

        }

        //战斗结算 Res
        public void GameOver_Act(MsgBase ma, object obj)
        {
            //返回结算，游戏暂停，发送正常结算Req消息，显示结算界面
            var procedure = TInstance<HotFixCommon>.Instance.Get_Procedure_Game();
            // Ignores the result when no game procedure exists, which also leaves the KCP
            // connection as it is.
            if (null == procedure)
            {
                DebugHandler.Log("GameOver_Act pd_game =null");
                return;
            }
            // Stops the player and then disconnects KCP for every result code. Result 2 opens the
            // opponent-escape window, result 3 sends client-error replay data and shows the error
            // prompt, and any other code is only logged.
            procedure.GamePlayer.Stop();
            var gameOver_Res = ma.Deserialize<GameOver_Res>();
            DebugHandler.Log("GameOver_Res" + gameOver_Res.MResult);
            //关闭链接
            GameFramework.Singleton<NetWorkManagerComponent>.Instance.KcpNetWorkManager.DisConnect();

            //停留对方逃跑
            if (gameOver_Res.MResult == 2)
            {
                UIManager.Instance.OpenInstanceUIWindow<OpponentEscape_Window>(UIType.TopLayer);
            }

            //结算异常
            if (gameOver_Res.MResult == 3)
            {
                procedure.SendReplayData((int)EnumReplyErrorType.ClientError);
                UIManager.Instance.OpenInstanceUIWindow<PromptClientDataError_Window>(UIType.TopLayer);

            }
        }

        //发送回放数据消息
        public void SendReplayData_Act(MsgBase ma, object obj)
        {
            DebugHandler.Log("SendReplayData_Res Finish");
        }


        // 结算方直接发送提交数据
        public void MakeSettlement_Act(MsgBase ma, object obj)
        {
            var procedure = TInstance<HotFixCommon>.Instance.Get_Procedure_Game();
            if (null == procedure)
            {
                DebugHandler.Log("MakeSettlement_Act pd_game =null");
                return;
            }

            // Handles the settlement in three cases. A negative MResult shows the error prompt,
            // sends replay data and returns, so no rewards are credited and no reply is sent.
            // GetNotPair sends replay data and then continues. Every other code goes straight to
            // the rewards.
            MakeSettlement_Req mk_msg = ma.Deserialize<MakeSettlement_Req>();

            //发送回复数据消息
            MakeSettlement_Res resmsg = new MakeSettlement_Res();
            // The reply always carries 1 because it is sent only on the non-negative path below.
            resmsg.MResult = 1;

            if (mk_msg.MResult < 0)
            {
                UIManager.Instance.OpenInstanceUIWindow<PromptClientDataError_Window>(UIType.TopLayer);
                procedure.SendReplayData(mk_msg.MResult);
                return;
            }
            else if (mk_msg.MResult == (int)EnumGameResult.GetNotPair)
            {
                //胜利了但是没有获到同时出两种的排位置，发送特殊回放数据
                procedure.SendReplayData(mk_msg.MResult);
            }

            //刷新数据
            TInstance<SyncData>.Instance.m_VBag_Msg.Value.Gold += mk_msg.MGold;
            // Observers of the bag are notified, but the daily money below is changed without
            // calling ValueChangeAct.
            TInstance<SyncData>.Instance.m_VBag_Msg.ValueChangeAct();

            TInstance<SyncData>.Instance.m_VUserData_Msg.Value.MDailyLimitMoney.MMoney += mk_msg.MGold;
            // The rank goes through SetValue, so stars 10 plus MStars 3 becomes 13. The settlement
            // window is opened with the game's start and game-over data, and then the TCP reply is
            // sent.
            TInstance<SyncData>.Instance.m_IRank.SetValue(TInstance<SyncData>.Instance.m_IRank.Value + mk_msg.MStars);

            //开启结算框
            UIManager.Instance.OpenInstanceUIWindow<JieSuan_Window>(UIType.UI).SetReward(mk_msg, procedure.GamePlayer.World.StartGame_Data,
                procedure.GamePlayer.World.WorldGameOverNode.GameOver_Data);
            //回复发送结果状态
            GameFramework.Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.SendLockMsg(MsgBase.CreateMsgBase((uint)NetMsgEnum.MakeSettlement_Res, resmsg));
        }


        //获取创建房间信息
        public void NeedEnterRoom_Act(MsgBase ma, object obj)
        {
            var nmb = ma.Deserialize<NeedEnterRoom_Req>();
            var msg = new EnterRoom_Req();
            // Uses the Id from the user data that Login_Res stored, so this only makes sense after
            // a successful login.
            msg.MUid = TInstance<SyncData>.Instance.m_VUserData_Msg.Value.Id;
            GameFramework.Singleton<NetWorkManagerComponent>.Instance.KcpNetWorkManager.KcpPeer.KcpSend(MsgBase.CreateMsgBase((uint)NetMsgEnum.EnterRoom_Req, msg));
        }

        //获取进入房间成功信息 Act
        public void EnterRoom_Act(MsgBase ma, object obj)
        {
            var enterRoom_Res = ma.Deserialize<EnterRoom_Res>();
            if (enterRoom_Res.MResult > 0)
            {
                // Guards against creating a second game procedure when the state machine is
                // already in Procedure_Game.
                if (GameFramework.Singleton<ProcedureManagerComponent>.Instance.ProcedureManager.IsInState<Procedure_Game>())
                {
                    DebugHandler.Log("Already .create Procedure_Game");
                    return;
                }
                //创建流程
                Procedure_Game procedure = new Procedure_Game();
                // Marks the new procedure as a room-server game. Moudle_GameOver_Act later reads
                // this type and sends over KCP instead of TCP.
                procedure.IServer_Type = (int)EnumSvrType.Room;
                var fsm = GameFramework.Singleton<ProcedureManagerComponent>.Instance.ProcedureManager.Fsm;
                fsm.CreateFsmState(procedure);
                fsm.ChangeState<Procedure_Game>();

                // SetLoadData is called after the state change, passing the room and start-game
                // data from the response.
                procedure.SetLoadData(enterRoom_Res.MRoomData, enterRoom_Res.MStartGameData);
            }
            else
            {
                // A non-positive result drops the KCP connection and logs the code.
                GameFramework.Singleton<NetWorkManagerComponent>.Instance.KcpNetWorkManager.DisConnect();
                DebugHandler.Log("enterRoom_Res.MResult +" + enterRoom_Res.MResult);
            }
        }

        //登录返回 Act
        public void Login_Res_Act(MsgBase ma, object obj)
        {
            var login_Res = ma.Deserialize<Login_Res>();
            // For a negative result, ErrPwd and ErrVersion are only logged, -3 shows alert text
            // 21, and any other negative code does nothing visible. Every negative case returns
            // before user data is stored.
            if (login_Res.MResult < 0)
            {
                if (login_Res.MResult == (int)EnumLoginResult.ErrPwd)
                {
                    DebugHandler.Log("Error Pwd " + login_Res.MResult);
                }
                else if (login_Res.MResult == (int)EnumLoginResult.ErrVersion)
                {
                    DebugHandler.Log("Error version " + login_Res.MResult);
                }
                else
                {
                    //服务器内部错误
                    if (login_Res.MResult == -3)
                    {
                        TInstance<HotFixCommon>.Instance.AlertText(21);
                    }
                }
                return;
            }

            // 验证通过
            TInstance<SyncData>.Instance.m_VUserData_Msg.Value = login_Res.MUserDataMsg;

            // User data is stored first, then a server time request is sent; its GetTime_Res later
            // sets the clock offset.
            TInstance<HotFixCommon>.Instance.GetTime();


            var ui_window = GameFramework.Singleton<UIManagerComponent>.Instance.GetUI<Login_Window>();
            // Finishing the login load happens only when the login window exists and is active.
            if (null != ui_window && ui_window.GetActive())
            {
                LoadFinish();
            }
        }

        public void LoadFinish()
        {

            // Registers the enumerator returned by TryGetServerDataFinish as a scheduled work item
            // under the given name.
            Singleton<WorkScheduler>.Instance.ScheduleWorkItem("TryLoinFinish",
                TInstance<HotFixCommon>.Instance.TryGetServerDataFinish());
        }

        //获取select Res  Act
        public void SetGuild_Act(MsgBase ma, object obj)
        {
            var set_Res = ma.Deserialize<SetGuild_Res>();
            // On a positive result the beginner-guide value is copied into the cached user data;
            // any other result is ignored.
            if (set_Res.MResult > 0)
            {
                TInstance<SyncData>.Instance.m_VUserData_Msg.Value.BeginnerGd = set_Res.BeginnerGd;

                DebugHandler.Log("BeginnerGd Change" + set_Res.BeginnerGd);
            }
        }

        //请求登录信息 Act
        public void NeedLogin_Act(MsgBase ma, object obj)
        {
            // An empty stored account makes the SDK fetch one. In that case the message body is
            // never deserialized.
            if (GameFramework.Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.Account.Length < 1)
            {
                GameFramework.Singleton<SDKManagerComponent>.Instance.SDKPlugin.SdkGetAccount();
            }
            else
            {
                var data = ma.Deserialize<NeedLogin_Msg>();
                if (data.MError == (int)EnumNeedLogin.ErrAccount)
                {
                    // An account error stops automatic reconnection, closes every UI window and
                    // reopens the login window so the player can sign in again.
                    GameFramework.Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.StopAutoConnect();
                    GameFramework.Singleton<UIManagerComponent>.Instance.CloseAllUI();
                    GameFramework.Singleton<UIManagerComponent>.Instance.OpenInstanceUIWindow<Login_Window>(UIType.UI);
                }
                else
                {
                    // For any other error code, the login is re-sent with the stored account and
                    // the configured game version.
                    var lmsg = new Login_Req();
                    lmsg.MAccount = GameFramework.Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.Account;
                    lmsg.MGameVersion = GameFramework.Singleton<ConfigManagerComponent>.Instance.GameConfig.Game_Version;
                    GameFramework.Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.SendLockMsg(MsgBase.CreateMsgBase((uint)NetMsgEnum.Login_Req, lmsg));
                }
            }
        }

        //获取背包信息 Act
        public void GetBag_Act(MsgBase ma, object obj)
        {
            var getbag_Res = ma.Deserialize<GetBag_Res>();
            // A negative result leaves the cached bag untouched; otherwise the bag is replaced
            // through SetValue.
            if (getbag_Res.MResult < 0)
            {
                DebugHandler.Log("GetBag_Act error ");
                return;
            }
            TInstance<SyncData>.Instance.m_VBag_Msg.SetValue(getbag_Res.MBagMsg);
        }
    }
}
