/*
 * Shared helpers for the hot-fix layer: they send request messages over the TCP manager, open and
 * animate UI windows, build DOTween sequences, and move the procedure state machine between the
 * main hall, normal games and the guide game. Most of them read the player's synced state from
 * SyncData and static tables from GameCommon. The guide flow starts in StartGameGuide, which
 * builds local match data with Gen_Guide_StartGame_Data, creates a Procedure_GameGuide state and
 * loads it behind a ChangeScene fade; ChangeGuideGameToMainMenu later removes that state again.
 * After LoginMsg, TryGetServerDataFinish polls until every piece of server data has arrived and
 * then runs EnterGameHall. Most tween helpers build a sequence from the shared duration fields and
 * return it, so the caller can chain or stop it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Coffee.UIExtensions;
using DG.Tweening;
using GameFramework;
using GameMain;
using GameMain.Async;
using GameMain.Net;
using GameMain.SDK;
using GameMain.UI;
using GameMain.LockStep.Matching;
using Google.Protobuf.Collections;
using GameMain.CamEffect;
using GameMain.Msg;
using GameMain.Table;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix
{
    public class HotFixCommon:TInstance<HotFixCommon>
    {
        /// <summary>
        /// CheckMainGuild compares the player's beginner guide progress against this limit;
        /// progress below it reopens the guide window.
        /// </summary>
        private const int IGuild1_Max = 3;
        public static readonly int IZ5000 = 5000;
        public static readonly int IZ4000 = 4000;
        /// <summary>
        /// The base duration in seconds for fades, dissolves, the reward pop-in and each wait in
        /// EnterGameHall, so changing it changes the pacing of all of them.
        /// </summary>
        public static readonly float TUI_OPEN = 0.3f;
        public static readonly float TUI_CLOSE = 0.3f;
        public static readonly float BOOK_CLOSE = 0.7f;
        public static readonly float TUI_OPEN2 = 0.15f;
        public static readonly float TUI_OPEN3 = 0.1f;
        public static readonly float TUI_OPEN4 = 0.05f;
        public static readonly float TUI_CLOSE2 = 0.15f;
        public static readonly float TBOOK_OPEN = 0.15f;
        public static readonly float FSCALE_1 = 0.5f;
        public static readonly Vector3 V3_SCALE1 = new Vector3(0.5f, 0.5f, 1.0f);
        public static readonly Vector3 V3_SCALE2 = new Vector3(1.2f, 1.2f, 1.0f);
        public static readonly Vector3 V3_SCALE3 = new Vector3(0.8f, 0.8f, 1.0f);
        public static readonly Vector3 V3_SCALE2_2 = new Vector3(1.2f, 1.0f, 1.0f);
        public readonly int IGameOverOutOfTime = 10;
        public Color CTV_1 = Color.red;
        public Color CTV_2 = Color.blue;
        public Color CSHOP_ZI1 = Color.white;
        /// <summary>
        /// Brown text color built from 0–255 channel values divided by 255, because Unity's Color
        /// takes channels in the 0–1 range.
        /// </summary>
        public Color CSHOP_ZI2 = new Color(140f / 255f, 100f / 255f, 60f / 255f);
        public static readonly float TSKIN_OPEN = 0.2f;
        public const int IMAXSKIN = 20;

        /// <summary>
        /// CampA maps to CTV_1 and every other camp value, including unknown ones, maps to CTV_2;
        /// both are public fields, so a change to them shows up on the next call.
        /// </summary>
        public Color GetTV_Color(int camp)
        {
            return camp == (int)CarmpType.CampA ? CTV_1 : CTV_2;
        }

        /// <summary>
        /// Builds the guide match data before touching the state machine, so if no data comes back
        /// (a type that is not a guide type) nothing changes. A new Procedure_GameGuide is created
        /// on each call, and the early return stops a second one while one is already active;
        /// ChangeGuideGameToMainMenu removes it so the next call can create it again.
        /// </summary>
        public void StartGameGuide(int gametype)
        {
            var mgr = Singleton<ProcedureManagerComponent>.Instance.ProcedureManager;
            var Fsm = mgr.Fsm;
            if (Fsm.IsInState<Procedure_GameGuide>() == true)
            {
                DebugHandler.Log("Already .create Procedure_GameGuide");
                return;
            }

            StartGame_Data start_gamedata = TInstance<HotFixCommon>.Instance.Gen_Guide_StartGame_Data(gametype);
            if (start_gamedata == null)
            {
                return;
            }
            Procedure_GameGuide procedure_Game = new Procedure_GameGuide();
            Fsm.CreateFsmState(procedure_Game);
            // The state changes at once, but the scene data loads only inside the fade callback,
            // with every UI window hidden first.
            Fsm.ChangeState<Procedure_GameGuide>();
            TInstance<HotFixCommon>.Instance.ChangeScene(delegate
            {
                UIManager.Instance.SetAllUI(false);
                procedure_Game.Load(start_gamedata);
            });
        }

        /// <summary>
        /// 请求金条
        /// </summary>
        public GoldBar_Window ShowGoldBar()
        {
            GoldBar_Window wd = UIManager.Instance.OpenInstanceUIWindow<GoldBar_Window>(UIType.GoldBar);
            wd.RefreshData();
            return wd;
        }

        /// <summary>
        /// 金条动画
        /// </summary>
        public void ShowGoldBar_Action(RepeatedField<Item_Msg> ls_items)
        {
            // Only gold and diamond items start an animation; any other id in the list is ignored.
            // ShowGoldBar is called once for each matching item.
            ls_items.Foreach(delegate(Item_Msg item)
            {
                if (item.Id == (int) PropType.Gold)
                {
                    GoldBar_Window gb = ShowGoldBar();
                    // The counter runs from the synced amount to that amount plus the item count,
                    // e.g. 120 gold plus an item of 30 animates 120 → 150. This assumes the bag
                    // has not yet been updated with the reward.
                    int org = SyncData.Instance.m_VBag_Msg.Value.Gold;
                    int des = SyncData.Instance.m_VBag_Msg.Value.Gold + item.Nub;
                    // The coroutine runs on the shared WorkScheduler, not on the window.
                    Singleton<WorkScheduler>.Instance.StartCoroutine(gb.Gold_Action(org, des));
                }
                else if (item.Id == (int) PropType.Diamond)
                {
                    GoldBar_Window gb = TInstance<HotFixCommon>.Instance.ShowGoldBar();
                    int org = SyncData.Instance.m_VBag_Msg.Value.Diamond;
                    int des = SyncData.Instance.m_VBag_Msg.Value.Diamond + item.Nub;
                    Singleton<WorkScheduler>.Instance.StartCoroutine(gb.Diamond_Action(org, des));
                }
            });
        }

        /// <summary>
        /// 隐藏金条
        /// </summary>
        public void HideGoldBar()
        {
            UIManager.Instance.CloseUIWindow<GoldBar_Window>();
        }

        /// <summary>
        /// 设置用户头像
        /// </summary>
        public void SetUserHead(UIHead uihead)
        {
            // Takes both border and icon from the synced user data, so the user data message must
            // already be received before this runs.
            uihead.SetBorder(SyncData.Instance.m_VUserData_Msg.Value.HeadIcon.Border);
            uihead.SetHeadIcon(SyncData.Instance.m_VUserData_Msg.Value.HeadIcon.Icon);
        }

        /// <summary>
        /// 将Item数据转换成Skin table 用于界面显示
        /// </summary>
        public List<Skin_Row> SwitchItemToSkin(List<Item_Msg> ls_items)
        {
            List<Skin_Row> ls_sr = new List<Skin_Row>();
            // Keeps input order, one skin row per item. Any item whose prop is not a skin throws
            // and no list is returned, so callers must pass skin items only.
            ls_items.List_ForEach(delegate(Item_Msg item)
            {
                Prop_Row Pr = GameCommon.Instance.GetPropById(item.Id);
                if (Pr.prop_type == (int) PropType_Type.Skin)
                {
                    // For skin props the prop row's link field holds the id of the row in the skin
                    // table.
                    Skin_Row skin = GameCommon.Instance.Skin_Table.GetRowById(Pr.link);
                    ls_sr.Add(skin);
                }
                else
                {
                    throw new Exception("Error proptp");
                }
            });
            return ls_sr;
        }


        /// <summary>
        /// 获取引导的模拟数据
        /// </summary>
        public StartGame_Data Gen_Guide_StartGame_Data(int gametype)
        {
            // Slot 0 becomes the local human player in CampA and slot 1 an AI opponent in CampB;
            // both get the default skin, border and head icon.
            const int POS1 = 0;
            const int POS2 = 1;
            StartGame_Data data = new StartGame_Data();
            // The unchecked cast keeps only the low 32 bits of the tick count, so the seed changes
            // from run to run and can be negative.
            data.MSeed = (int)DateTime.UtcNow.Ticks;
            data.MGameType = gametype;
            for (int i = 0; i < 2; i++)
            {
                var _game_player_data = new GamePlayerData();
                // Player ids are made up locally: 10000 for the human, 10001 for the AI.
                _game_player_data.Id = (uint)(10000 + i);
                _game_player_data.MIcon = 0;
                _game_player_data.MRank = 0;
                // Placeholder border, overwritten in both branches below because the loop only
                // ever sees i == 0 and i == 1.
                _game_player_data.MBorder = 100;
                if (i == POS1)
                {
                    _game_player_data.MType = GamePlayerData.Types.PlayerType.Human;
                    _game_player_data.Name = SyncData.Instance.m_VUserData_Msg.Value.Name;
                    _game_player_data.MCamp = (int)CarmpType.CampA;
                    _game_player_data.Skin =
                        GameCommon.Instance.GetDefaultSkin(gametype).id;
                    _game_player_data.MBorder = GameCommon.Instance.GetDefaultBorder();
                    _game_player_data.MIcon = GameCommon.Instance.GetDefaultHeadIcon();
                }
                else if (i == POS2)
                {
                    _game_player_data.MType = GamePlayerData.Types.PlayerType.Ai;
                    _game_player_data.Name = GameCommon.Instance.GetRndName();
                    _game_player_data.MCamp = (int)CarmpType.CampB;
                    _game_player_data.Skin = GameCommon.Instance.GetDefaultSkin(gametype).id;
                    _game_player_data.MBorder = GameCommon.Instance.GetDefaultBorder();
                    _game_player_data.MIcon = GameCommon.Instance.GetDefaultHeadIcon();
                }

                data.MLsGamePlayerData.Add(_game_player_data);
            }

            // The data is built with the guide type, then relabeled as the matching custom type
            // (Guide_4 → Custom_4, Guide_2 → Custom_2). Any other type throws the built data away
            // and returns null, which StartGameGuide treats as "do not start".
            if (gametype==(int)GameType.Guide_4)
            {
                data.MGameType = (int)GameType.Custom_4;
            }
            else if (gametype == (int)GameType.Guide_2)
            {
                data.MGameType = (int)GameType.Custom_2;
            }
            else
            {
                data = null;
                DebugHandler.LogError("no guide");
            }
            
            return data;
        }


        /// <summary>
        /// 检查是否需要引导
        /// </summary>
        public void CheckMainGuild()
        {
            int id = SyncData.Instance.m_VUserData_Msg.Value.BeginnerGd;
            // Progress values 0, 1 and 2 open the guide window and ask it to request the guide; 3
            // or more do nothing.
            if (id < IGuild1_Max)
            {
                MainGuild_Window wd = UIManager.Instance.OpenInstanceUIWindow<MainGuild_Window>(UIType.MainGuild);
                wd.RequstYinDao();
            }
        }

        /// <summary>
        /// 读取段位邮件，如果有段位的数据，直接显示
        /// -2，没有读取到数据
        /// 1，读取到数据
        /// 2，没有排位数据
        /// </summary>
        public int ReadRankEmail()
        {
            // The mail message not yet being synced is the only case that returns -2.
            if (SyncData.Instance.m_VEmail_Msg.Value == null)
            {
                return -2;
            }
            // Only the first mail of the rank type is used; later rank mails stay unread until a
            // later call.
            Mail_Msg info = SyncData.Instance.m_VEmail_Msg.Value.LsMails.Find(delegate(Mail_Msg tmp_mail)
            {
                if (tmp_mail.MMailType ==MailBase.C_Type_Rank)
                {
                    return true;
                }
                return false;
            });
            if (info != null)
            {
                ReadEmail_Req rawMsg = new ReadEmail_Req();
                // The server addresses mails by position, so the index is found by reference
                // equality with the found mail rather than by comparing content.
                rawMsg.MIndex = SyncData.Instance.m_VEmail_Msg.Value.LsMails.GetIndex(delegate(Mail_Msg tmp_mail)
                {
                    if (tmp_mail==info)
                    {
                        return true;
                    }
                    return false;
                });
                // The read request is sent before the reward popup opens and is not awaited; the
                // popup uses the locally held mail items.
                Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.SendLockMsg(
                    MsgBase.CreateMsgBase(NetMsgEnum.ETC_ReadEmail_Req, rawMsg));
                AlertGetProp_Window wd =
                    UIManager.Instance.OpenInstanceUIWindow<AlertGetProp_Window>(UIType.AlertGetPop);
                // The mail's items are shown in the reward popup, under title text 20.
                wd.SetGetPropItem(info.ListItems,20);
                return 1;
            }
            else
            {
                return 2;
            }
        }

        /// <summary>
        /// 生成道具预制体模板
        /// </summary>
        public List<PropItem> CreatePropItem(List<Prop_TbInfo> Ls_prop, GameObject go_content, GameObject go_item)
        {
            // All children of the content object are destroyed except the template, which stays so
            // it can be cloned again on a later call.
            go_content.DestoryChildExcept(go_item);
            List<PropItem> ls_return = new List<PropItem>();
            for (int i = 0; i < Ls_prop.Count; i++)
            {
                // One clone of the template per table entry, parented under the content object, in
                // list order; the returned list lines up with Ls_prop by index.
                PropItem pi = new PropItem(go_item.CreateGameObject(go_content));
                pi.SetData(Ls_prop[i]);
                ls_return.Add(pi);
            }

            return ls_return;
        }

        /// <summary>
        /// 根据Gift表的数据创建奖励道具
        /// </summary>
        public List<Prop_TbInfo> GetGiftItems(int id)
        {
            // An unknown gift id or an empty reward string gives an empty list, not null.
            Gift_Row gr = GameCommon.Instance.Gift_Table.GetRowById(id);
            List<Prop_TbInfo> ls_propi = new List<Prop_TbInfo>();
            if (gr != null)
            {
                if (gr.reward == string.Empty)
                {
                    return ls_propi;
                }
                // The reward string is "propId,count" pairs joined by '|', e.g. "1001,5|1002,3"
                // gives two entries, prop 1001 ×5 and prop 1002 ×3. A piece without exactly two
                // comma fields is skipped, but a non-numeric field makes int.Parse throw.
                string[] Ls_reward_str = gr.reward.Split('|');
                foreach (var reward_str in Ls_reward_str)
                {
                    string[] Ls_reward = reward_str.Split(',');
                    if (Ls_reward.Length == 2)
                    {
                        Prop_TbInfo pti = new Prop_TbInfo();
                        pti.m_Prop_Row = GameCommon.Instance.Prop_Table.GetRowById(int.Parse(Ls_reward[0]));
                        pti.m_nub=int.Parse(Ls_reward[1]);
                        ls_propi.Add(pti);
                    }
                }
            }
            return ls_propi;
        }

        /// <summary>
        /// 获取仓库
        /// </summary>
        public void GetBagMsg()
        {
            GetBag_Req rawMsg = new GetBag_Req();
            // The request carries a result field of 1; the bag reply arrives later through the
            // network handlers, not from this call.
            rawMsg.MResult = 1;
            Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.SendLockMsg(
                MsgBase.CreateMsgBase(NetMsgEnum.ETC_GetBag_Req, rawMsg));
        }

        /// <summary>
        /// 获取邮件
        /// </summary>
        public void GetEmailMsg()
        {
            GetEmail_Req rawMsg = new GetEmail_Req();
            rawMsg.MResult = 1;
            Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.SendLockMsg(
                MsgBase.CreateMsgBase(NetMsgEnum.ETC_GetEmail_Req, rawMsg));
        }

        /// <summary>
        /// 获取排行榜
        /// </summary>
        public void GetRankMsg()
        {
            GetRankStar_Req rawMsg = new GetRankStar_Req();
            // Sends two separate requests back to back, the star ranking and the time of the next
            // rank settlement, so their replies can arrive separately.
            Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.SendLockMsg(
                MsgBase.CreateMsgBase(NetMsgEnum.ETC_GetRankStar_Req, rawMsg));

            GetNextRankSettleTime_Req raw_nextMsg = new GetNextRankSettleTime_Req();
            Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.SendLockMsg(
                MsgBase.CreateMsgBase(NetMsgEnum.ETC_GetRankNextTime_Req, raw_nextMsg));
        }

        /// <summary>
        /// 发送游戏信息通知
        /// </summary>
        public void GetGameInfoMsg()
        {
            Get_GameInfo_Msg_Req rawMsg = new Get_GameInfo_Msg_Req();
            Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.SendLockMsg(
                MsgBase.CreateMsgBase(NetMsgEnum.ETC_Get_GameInfo_Msg_Req, rawMsg));
        }

        /// <summary>
        /// 为保持心跳要求这个包
        /// </summary>
        public void GetTime()
        {
            GetTime_Req rawMsg = new GetTime_Req();
            Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.SendLockMsg(
                MsgBase.CreateMsgBase(NetMsgEnum.ETC_GetTime_Req, rawMsg));
        }

        /// <summary>
        /// 登录协议
        /// </summary>
        public void LoginMsg()
        {
            Login_Req rawMsg = new Login_Req();
            // With no account yet, asks the SDK for one and returns without sending; login is only
            // sent on a call made once the account is set.
            if (Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.Account.Length < 1)
            {
                Singleton<SDKManagerComponent>.Instance.SDKPlugin.SdkGetAccount();
                return;
            }
            rawMsg.MPlatform = Singleton<SDKManagerComponent>.Instance.SDKPlugin.Platform;
            rawMsg.MGameVersion=Singleton<ConfigManagerComponent>.Instance.GameConfig.Game_Version;
            rawMsg.MAccount = Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.Account;
            Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.SendLockMsg(
                MsgBase.CreateMsgBase(NetMsgEnum.ETC_Login_Req, rawMsg));
        }

        /// <summary>
        /// Progress is reported from 0 to 1 through Act. In editor asset mode the fixed bundle list
        /// loads one after another within a single frame, reporting after each: with 8 names this
        /// gives 0.125, 0.25 … 1.0. Other modes jump straight to 1.
        /// </summary>
        public IEnumerator AsyncLoadData(GameFrameworkAction<float> Act, GameFrameworkAction Finish_Act)
        {
            Act(0);
            if (Singleton<ResourcesManagerComponent>.Instance.ResourcesManagerMoudle.Asset_Mode==Asset_Mode.Editor)
            {
                List<string> ls_pr = new List<string>();
                ls_pr.Add("json");
                ls_pr.Add("audio");
                ls_pr.Add("common");
                ls_pr.Add("ui");
                ls_pr.Add("pic1_1");
                ls_pr.Add("pic1_2");
                ls_pr.Add("pic2_1");
                ls_pr.Add("uianim");
                for (int i = 0; i < ls_pr.Count; i++)
                {
                    Singleton<ResourcesManagerComponent>.Instance.ResourcesManagerMoudle.LoadAssetBundleDirectly(
                        ls_pr[i]);
                    float value = (float)((1 + i) * 1.0 / ls_pr.Count);
                    Act(value);
                }
            }
            else
            {
                Act(1f);
            }
             
            // The finish action runs before the coroutine's only yield, so by the time it runs all
            // loading above is done.
            Finish_Act.InvokeGracefully();
            yield return null;
        }

        /// <summary>
        /// Dissolves out (factor to 0 over 0.3 s), runs act at the midpoint so the content can be
        /// swapped while hidden, then dissolves back to 1 over another 0.3 s. The sequence is not
        /// returned, so callers cannot stop it.
        /// </summary>
        public void TextDissolve_Change_Act(UITransitionEffect ui,TweenCallback act)
        {
            Sequence s = DOTween.Sequence();
            s.Append(DOTween.To(() => ui.effectFactor, factor => ui.effectFactor = factor,
                0, TUI_OPEN));
            s.AppendCallback(act);
            s.Append(DOTween.To(() => ui.effectFactor, factor => ui.effectFactor = factor,
                1, TUI_OPEN));
        }

        public Tweener DisplayText_Act(Text text,float t,string des)
        {
             // Tweens the string property toward des over t seconds, so the text builds up into
             // the target over time.
             return DOTween.To(() => text.text, str => text.text = str, des, t);
        }

        /// <summary>
        /// Each callback is preceded by its own 0.05 s gap, so callback i fires at (i+1) × 0.05 s;
        /// three callbacks fire at 0.05, 0.10 and 0.15 s. An empty array gives an empty sequence.
        /// </summary>
        public Sequence Interval_Acts(params TweenCallback[] cbs)
        {
            Sequence s = DOTween.Sequence();
            for (int i = 0; i < cbs.Length; i++)
            {
                s.AppendInterval(TUI_OPEN4);
                s.AppendCallback(cbs[i]);
            }
            return s;
        }

        /// <summary>
        /// 按钮弹出动画
        /// </summary>
        public Sequence But_ScaleAct1(GameObject go)
        {
            // Resets scale to one first so a repeated tap always starts from the same size: grows
            // to 1.2 over 0.1 s, then back to 1 over 0.05 s.
            go.transform.localScale = Vector3.one;
            return Scale2Act(go, V3_SCALE2, TUI_OPEN3, Vector3.one, TUI_OPEN4);
        }
        
        /// <summary>
        /// 按钮弹出动画(Y轴)
        /// </summary>
        public Sequence But_ScaleYAppear1(GameObject go)
        {
            // Starts fully collapsed, grows to 1.2 wide by 1 tall, then settles to one.
            go.transform.localScale = Vector3.zero;
            return Scale2Act(go, V3_SCALE2_2, TUI_OPEN3, Vector3.one, TUI_OPEN4);
        }

        public Tweener Scale1Act(GameObject go, Vector3 vscale, float t)
        {
            return go.transform.DOScale(vscale, t);
        }

        public Sequence Appear_PropItem_Action(PropItem pi)
        {
            // Starts at 0.3 scale, overshoots to 1.2 in 0.3 s, then settles to 1 in 0.1 s. The
            // fade to full alpha runs in parallel for 0.5 s and is not part of the returned
            // sequence, so killing the sequence does not stop the fade.
            pi.m_go.transform.localScale = new Vector3(0.3f, 0.3f, 1f);
            Sequence s = DOTween.Sequence();
            s.Append(pi.m_go.transform.DOScale(V3_SCALE2, TUI_OPEN).SetEase(Ease.OutQuad));
            s.Append(pi.m_go.transform.DOScale(Vector3.one, TUI_OPEN3).SetEase(Ease.InQuad));
            DOTween.To(() => pi.m_canvas_group.alpha, alpha => pi.m_canvas_group.alpha = alpha,
                1,FSCALE_1);
            return s;
        }

        /// <summary>
        /// 走到一定位置
        /// </summary>
        public Sequence MoveToAct2(GameObject go, Vector3 vst1,Vector3 vst2)
        {
            Sequence s = DOTween.Sequence();
            // Moves in two legs of 0.1 s each, first to vst1 and then to vst2, in local space.
            s.Append(go.transform.DOLocalMove(vst1, TUI_OPEN3));
            s.Append(go.transform.DOLocalMove(vst2, TUI_OPEN3));
            return s;
        }
        
        /// <summary>
        /// The shared two-step scale used by the button helpers: out-quad ease to vscale1, then
        /// in-quad ease to vscale2.
        /// </summary>
        public Sequence Scale2Act(GameObject go, Vector3 vscale1,float t1, Vector3 vscale2,float t2)
        {
            Sequence s = DOTween.Sequence();
            s.Append(go.transform.DOScale(vscale1, t1).SetEase(Ease.OutQuad));
            s.Append(go.transform.DOScale(vscale2, t2).SetEase(Ease.InQuad));
            return s;
        }

        /// <summary>
        /// 按钮缩放动画
        /// </summary>
        public Sequence ButScaleAct(GameObject go)
        {
            // Press feedback: shrinks to 0.8 over 0.1 s, then returns to one over 0.1 s. Unlike
            // But_ScaleAct1 the scale is not reset first, so it starts from the current scale.
            return Scale2Act(go, V3_SCALE3, TUI_OPEN3, Vector3.one, TUI_OPEN3);
        }

        public Sequence ButScaleAct2(GameObject go, Vector3 scaleorg, Vector3 scale2)
        {
            // Goes to scale2 first and back to scaleorg, each over 0.1 s.
            return Scale2Act(go, scale2, TUI_OPEN3, scaleorg, TUI_OPEN3);
        }


        public void JianTou_Appear(Image img_jiantou)
        {
            // Scale goes 0.5 → 1.2 → 1 over 0.6 s in total, while the alpha rises to 1 over the
            // first 0.3 s at the same time. Nothing is returned, so callers cannot stop or chain
            // these tweens.
            img_jiantou.transform.localScale = V3_SCALE1;
            Sequence s = DOTween.Sequence();
            s.Append(img_jiantou.transform.DOScale(V3_SCALE2, TUI_OPEN));
            s.Append(img_jiantou.transform.DOScale(Vector3.one, TUI_OPEN));
            DOTween.ToAlpha(() => img_jiantou.color, c => img_jiantou.color = c, 1f, TUI_OPEN);
        }

        public void JianTou_DisAppear(Image img_jiantou)
        {
            // Mirror of JianTou_Appear: from one it shrinks to 0.5 while fading to 0, both over
            // 0.3 s.
            img_jiantou.transform.localScale = Vector3.one;
            img_jiantou.transform.DOScale(V3_SCALE1, TUI_OPEN);
            DOTween.ToAlpha(() => img_jiantou.color, c => img_jiantou.color = c, 0f, TUI_OPEN);
        }

        /// <summary>
        /// 延迟动作
        /// </summary>
        /// <param name="t">延迟时间</param>
        /// <param name="act">延迟后执行</param>
        public Sequence DelayAction(float t,TweenCallback act)
        {
            Sequence s = DOTween.Sequence();
            s.AppendInterval(t);
            s.AppendCallback(act);
            return s;
        }

        /// <summary>
        /// 奖章依次显示
        /// </summary>
        public Sequence Medal_Display(GameObject go, TweenCallback tc)
        {
            Sequence s = DOTween.Sequence();
            // Flattens to zero height, runs tc while the medal is invisible so its contents can be
            // swapped, then restores full height, each step 0.15 s.
            s.Append(go.transform.DOScaleY(0, TUI_OPEN2));
            s.AppendCallback(tc);
            s.Append(go.transform.DOScaleY(1, TUI_OPEN2));
            return s;
        }

        /// <summary>
        /// 战士第一个关卡的奖章动画
        /// </summary>
        public Sequence Medal_Zhanshi_Shou_Zhang(MedalsAnim medalanim,float tdy2,TweenCallback tc,float tdy3)
        {
            // Timeline: unfold (0.15 s), ShouqiAnim, wait tdy2, fold (0.15 s), tc and
            // TanchuAnim_Prepare while flat, unfold (0.15 s), TanchuAnim_Continue, then wait tdy3.
            // Total length is 0.45 s + tdy2 + tdy3, and the final wait lets a caller chaining this
            // sequence hold off until the medal animation has played.
            Sequence s = DOTween.Sequence();
            medalanim.gameObject.transform.localScale = new Vector3(1, 0, 1);
            s.Append(medalanim.gameObject.transform.DOScaleY(1, TUI_OPEN2));
            s.AppendCallback(() =>
            {
                medalanim.ShouqiAnim();
            });
            s.AppendInterval(tdy2);
            s.Append(medalanim.gameObject.transform.DOScaleY(0, TUI_OPEN2));
            s.AppendCallback(()=> {   tc.Invoke();
                medalanim.TanchuAnim_Prepare();
            });
            s.Append(medalanim.gameObject.transform.DOScaleY(1, TUI_OPEN2));
            s.AppendCallback(()=>{ medalanim.TanchuAnim_Continue(); });

            s.AppendInterval(tdy3);
            return s;
        }

        /// <summary>
        /// 战士其余关卡的奖章动画
        /// </summary>
        public Sequence Medal_Zhanshi_Zhang(MedalsAnim medalanim)
        {
            Sequence s = DOTween.Sequence();
            // Sets zero height before appending the tween, so the medal is hidden from the first
            // frame and then unfolds over 0.15 s.
            medalanim.gameObject.transform.localScale= new Vector3(1,0,1);
            s.Append(medalanim.gameObject.transform.DOScaleY(1, TUI_OPEN2));

            return s;
        }

        /// <summary>
        /// 更换缐消失文本
        /// </summary>
        public Sequence ChangeDissolveText(UIDissolve uiDissolve,Text uitext, string str)
        {
            Sequence s = DOTween.Sequence();
            // Factor goes to 1, the text is replaced at the midpoint, then the factor returns to
            // 0, each step 0.3 s; the opposite direction from TextDissolve_Change_Act.
            s.Append(DOTween.To(() => uiDissolve.effectFactor, t => uiDissolve.effectFactor = t,
                1, TUI_OPEN));
            s.AppendCallback(() => { uitext.text = str; });
            s.Append(DOTween.To(() => uiDissolve.effectFactor, t => uiDissolve.effectFactor = t,
                0, TUI_OPEN));
            
            return s;
        }

        /// <summary>
        /// 获取游戏展示
        /// </summary>
        public string GetGameDisplay(int gt)
        {
            // e.g. gt 3 gives streamingAssetsPath + "/video/game3_zhanshi.mp4"; existence of the
            // file is not checked.
            return Application.streamingAssetsPath + $"/video/game{gt}_zhanshi.mp4";
        }

        /// <summary>
        /// 播放游戏背景音乐
        /// </summary>
        public void PlayBkMusic()
        {
            // Pitch is reset to 1 before playing, so a pitch changed elsewhere does not carry
            // over; the second argument makes the track loop.
            Singleton<SoundManagerComponent>.Instance.SoundChannel_BK.Pitch=1;
            Singleton<SoundManagerComponent>.Instance.SoundChannel_BK.Play(6000,true);
        }
        
        /// <summary>
        /// 停止游戏背景音乐
        /// </summary>
        public void StopBkMusic()
        {
            Singleton<SoundManagerComponent>.Instance.SoundChannel_BK.Stop();
        }

        /// <summary>
        /// 带有错误码的弹窗
        /// </summary>
        public void AlertTextCode(int id,int code)
        {
            AlertText_Window wd =
                Singleton<UIManagerComponent>.Instance.OpenInstanceUIWindow<AlertText_Window>(UIType.AlertText);
            // id and code are passed on unchanged; the window decides how they are shown.
            wd.AlertCodeAct(id, code);
        }
        
        /// <summary>
        /// 弹出一个文本
        /// </summary>
        public void AlertText(int id)
        {
            AlertText_Window wd =
                Singleton<UIManagerComponent>.Instance.OpenInstanceUIWindow<AlertText_Window>(UIType.AlertText);
            wd.AlertAct(id);
        }

        public void AlertText(string msg)
        {
            AlertText_Window wd =
                Singleton<UIManagerComponent>.Instance.OpenInstanceUIWindow<AlertText_Window>(UIType.AlertText);
            wd.AlertAct(msg);
        }
        
        /// <summary>
        /// 进入游戏厅
        /// </summary>
        public IEnumerator EnterGameHall()
        {
            // Steps and waits: open the loading window and drive it to 100% over 1 s, wait 0.3 s,
            // load the hall, wait 0.3 s, load the matching window, then check once per frame until
            // the loading bar reports finished.
            DebugHandler.Log("EnterGameHall:Android");
            Loading_Window loing_wd = Singleton<UIManagerComponent>.Instance.OpenInstanceUIWindow<Loading_Window>(UIType.Loading);
            loing_wd.ResetPercent();
            loing_wd.SetDesText(59);
            loing_wd.SetPercent_Action(1f, 1f);
            yield return new WaitForSeconds(TUI_OPEN);
            //主界面
            UIManager.Instance.LoadUIWindow<GameHall_Window>(UIType.GameHall);
            yield return new WaitForSeconds(TUI_OPEN);
            UIManager.Instance.LoadUIWindow<Matching_Window>(UIType.Matching);

            while (!loing_wd.HasFinish)
            {
                yield return new WaitForEndOfFrame();
            }
            // Only after the bar finishes: close loading, wait 0.3 s, destroy the login window and
            // open the hall.
            yield return new WaitForSeconds(TUI_OPEN);
            Singleton<UIManagerComponent>.Instance.CloseUIWindow<Loading_Window>();
            yield return new WaitForSeconds(TUI_OPEN);
            Singleton<UIManagerComponent>.Instance.DestroyUI<Login_Window>();
            UIManager.Instance.OpenInstanceUIWindow<GameHall_Window>(UIType.GameHall);
        }

        /// <summary>
        /// 尝试去获取数据完成
        /// </summary>
        public IEnumerator TryGetServerDataFinish()
        {
            // When all server data has arrived, auto ping is turned on and the hall is entered,
            // but only if the login window exists and is active. Otherwise, after 0.3 s, a fresh
            // run of this coroutine is scheduled under the same name, so polling continues until
            // the data is complete.
            if (SyncData.Instance.CheckAllData())
            {
                Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.IsAutoPing = true;
                Login_Window wd = Singleton<UIManagerComponent>.Instance.GetUI<Login_Window>();
                if (wd != null)
                {
                    if (wd.GetActive())
                    {
                        Singleton<WorkScheduler>.Instance.StartCoroutine(EnterGameHall());
                    }
                }
                yield return null;
            }
            else
            {
                yield return new WaitForSeconds(TUI_OPEN);
                DebugHandler.Log("TryLoinFinish");
                Singleton<WorkScheduler>.Instance.ScheduleWorkItem("TryLoinFinish",TryGetServerDataFinish());
            }
        }

        /// <summary>
        /// 切换场景
        /// </summary>
        public void ChangeScene(Action act)
        {
            // Fades the UI camera toward black over 0.3 s, adding the fade component on first use.
            // act is handed to the effect as its callback, so when it runs depends on Cam_Fade.
            GameObject Go = Singleton<CameraManagerComponent>.Instance.UI_Camera.gameObject;
            Cam_Fade cam_Fade = Go.GetOrAddComponent<Cam_Fade>();
            cam_Fade.Play_CamEft(Color.black, TUI_OPEN,
                ceb => act.InvokeGracefully(),null);
        }

        /// <summary>
        /// 获得Procedure_Game
        /// </summary>
        public Procedure_Game Get_Procedure_Game()
        {
            var mgr = Singleton<ProcedureManagerComponent>.Instance.ProcedureManager;
            // Looks up an existing state in the FSM; the state is not created here.
            return (Procedure_Game) mgr.Fsm.GetState<Procedure_Game>();
        }

        /// <summary>
        /// 是否是状态Procedure_Game
        /// </summary>
        public bool IsIn_Procedure_Game()
        {
            var mgr = Singleton<ProcedureManagerComponent>.Instance.ProcedureManager;
            return mgr.Fsm.IsInState<Procedure_Game>();
        }

        /// <summary>
        /// 获取Procedure_GameGuide
        /// </summary>
        public Procedure_GameGuide Get_Procedure_GameGuide()
        {
            var mgr = Singleton<ProcedureManagerComponent>.Instance.ProcedureManager;
            return (Procedure_GameGuide)mgr.Fsm.GetState<Procedure_GameGuide>();
        }

        /// <summary>
        /// 改变游戏厅状态
        /// </summary>
        public void ChangeStateMain()
        {
            var mgr = Singleton<ProcedureManagerComponent>.Instance.ProcedureManager;
            var Fsm = mgr.Fsm;
            // Changes state only when not already in Procedure_Main.
            if (Fsm.IsInState<Procedure_Main>() == false)
            {
                Fsm.ChangeState<Procedure_Main>();
            }
        }


        /// <summary>
        /// 切换游戏场景状态到主界面
        /// </summary>
        public void ChangeGameToMainMenu()
        {
            var mgr = Singleton<ProcedureManagerComponent>.Instance.ProcedureManager;
            var Fsm = mgr.Fsm;
            // Does nothing unless a normal game is running. The hall and matching windows are
            // shown again, the book animation and music restart, and the state switches to
            // Procedure_Main before the game state is removed, so the state being removed is no
            // longer the current one.
            if (Fsm.IsInState<Procedure_Game>() == true)
            {
                ChangeScene(delegate
                {
                    UIManager.Instance.SetActiveUIWindow<GameHall_Window>(true);
                    UIManager.Instance.SetActiveUIWindow<MatchingMask_Window>(true);
                    UIManager.Instance.SetActiveUIWindow<Matching_Window>(true);
                    Matching_Window mwd = UIManager.Instance.GetUI<Matching_Window>();
                    mwd.BookUI_AppearAct();
                    TInstance<HotFixCommon>.Instance.PlayBkMusic();
                    Fsm.ChangeState<Procedure_Main>();
                    Fsm.RemoveFsmState<Procedure_Game>();
                });
            }
        }

        /// <summary>
        /// 切换引导游戏到主界面
        /// </summary>
        public void ChangeGuideGameToMainMenu()
        {
            var mgr = Singleton<ProcedureManagerComponent>.Instance.ProcedureManager;
            var Fsm = mgr.Fsm;
            // Same return path as ChangeGameToMainMenu, for the guide game. Removing
            // Procedure_GameGuide lets StartGameGuide create a fresh one next time.
            if (Fsm.IsInState<Procedure_GameGuide>() == true)
            {
                ChangeScene(delegate
                {
                    UIManager.Instance.SetActiveUIWindow<GameHall_Window>(true);
                    UIManager.Instance.SetActiveUIWindow<MatchingMask_Window>(true);
                    UIManager.Instance.SetActiveUIWindow<Matching_Window>(true);
                    Matching_Window mwd = UIManager.Instance.GetUI<Matching_Window>();
                    mwd.BookUI_AppearAct();
                    TInstance<HotFixCommon>.Instance.PlayBkMusic();
                    Fsm.ChangeState<Procedure_Main>();
                    Fsm.RemoveFsmState<Procedure_GameGuide>();
                });
            }
        }
        
    }
}
