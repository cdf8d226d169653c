/*
 * Builds the main hall screen. OnInitUI looks up the top bar and background objects, wires the
 * buttons to open child windows, and locks or unlocks the three matching modes from the synced
 * game info. It also subscribes to the network delay event for the ping label. The nested HeadBar
 * and the gold bar listen on SyncData values and refresh themselves, so OnDestoryUI must remove
 * those listeners and the delay handler. OnOpenUI starts the looping background animation, a
 * once-per-second rank polling coroutine and the guide check. Each child window is opened at
 * UI_Type + 5.
 */
using DG.Tweening;
using GameFramework;
using GameMain;
using GameMain.Async;
using GameMain.LockStep.Matching;
using GameMain.Msg;
using GameMain.Net;
using GameMain.Table;
using GameMain.UI;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DateTime = System.DateTime;


namespace HotFix
{
    public class GameHall_Window:UIWindowBase
    {
        /// <summary>
        /// One entry per matching mode, built from go_maching1 to go_maching3; the number passed to
        /// each MatchingItem selects its bt_up1 to bt_up3 button.
        /// </summary>
        protected MatchingItem m_MatchingBt1;
        protected MatchingItem m_MatchingBt2;
        protected MatchingItem m_MatchingBt3;

        GameObject m_go_up;
        GameObject m_go_bk;
        Gold_Bar m_gold_bar;
        HeadBar m_HeadBar;
        UIPingText m_ping_text;
        Animator m_ator_men;
        SkeletonGraphic m_SklTingyan;

        public override void OnInitUI(GameObject go, uint id, UIType uitp, string UIName)
        {
            base.OnInitUI(go, id, uitp, UIName);
            m_go_up = FindGameObject("go_up");
            m_go_bk = FindGameObject("go_bk");
            Text text_gold = m_go_up.GetComponentInChildren<Text>("bt_gold/text_gold");
             var text_daimond = m_go_up.GetComponentInChildren<Text>("bt_daimond/text_gold");
            m_gold_bar = new Gold_Bar(text_gold, text_daimond);
            m_HeadBar = new HeadBar(m_go_up.FindChild("go_head"));
            // HeadBar exposes its head button so the window can attach this click; HeadBar itself
            // only displays data.
            m_HeadBar.m_bt_head.onClick.AddListener(() => {
                UIManager.Instance.OpenUIWindow<PersonalInfo_Window>(UI_Type + 5);
            });

            m_SklTingyan  = m_go_bk.GetComponentInChildren<SkeletonGraphic>("go_tingyan/skl_tingyan");
            m_ping_text = m_go_up.GetComponentInChildren<UIPingText>("text_ping");
            // Delay updates arrive through this event for the window's whole lifetime, so
            // OnDestoryUI unsubscribes it; otherwise the network manager singleton would keep
            // calling SetPing on a destroyed label.
            NetWorkManagerComponent.Instance.TcpNetWorkManager.GameDelay.Evt_Set += GameDelay_Evt_Set; 

            var maching_go = m_go_up.FindChild("go_maching1");
            m_MatchingBt1 = new MatchingItem(maching_go, 1);
            m_MatchingBt1.m_bt_up.onClick.AddListener(() => {
                m_MatchingBt1.Bt_ClickAction();
                // The click plays the item's scale animation, then opens the matching window and
                // passes the mode as an int; modes 2 and 3 below repeat this with PK2V2 and PK3V3.
                UIManager.Instance.OpenUIWindow<Matching_Window>(UI_Type + 5).Set_MatchingType((int)MatchingType.PK1V1);
            });
            // A mode missing from the open list is shown greyed, with its ribbon image and its
            // Button component disabled, so the click above never fires for it.
            if (HasMatching(MatchingType.PK1V1))
            {
                m_MatchingBt1.SetBLock(false);
            }
            else
            {
                m_MatchingBt1.SetBLock(true);
            }

            maching_go = m_go_up.FindChild("go_maching2");
            m_MatchingBt2 = new MatchingItem(maching_go, 2);
            m_MatchingBt2.m_bt_up.onClick.AddListener(() => {
                m_MatchingBt2.Bt_ClickAction();
                UIManager.Instance.OpenUIWindow<Matching_Window>(UI_Type + 5).Set_MatchingType((int)MatchingType.PK2V2);
            });
            if (HasMatching(MatchingType.PK2V2))
            {
                m_MatchingBt2.SetBLock(false);
            }
            else
            {
                m_MatchingBt2.SetBLock(true);
            }


            maching_go = m_go_up.FindChild("go_maching3");
            m_MatchingBt3 = new MatchingItem(maching_go, 3);
            m_MatchingBt3.m_bt_up.onClick.AddListener(() => {
                m_MatchingBt3.Bt_ClickAction();
                UIManager.Instance.OpenUIWindow<Matching_Window>(UI_Type + 5).Set_MatchingType((int)MatchingType.PK3V3);
            });
            if (HasMatching(MatchingType.PK3V3))
            {
                m_MatchingBt3.SetBLock(false);
            }
            else
            {
                m_MatchingBt3.SetBLock(true);
            }


            var bt_propshop = m_go_up.GetComponentInChildren<Button>("bt_propshop");
            bt_propshop.onClick.AddListener(() => {
                TInstance<HotFixCommon>.Instance.ButScaleAct(bt_propshop.gameObject);
                UIManager.Instance.OpenUIWindow<PropShop_Window>(UI_Type + 5);
            });
            var bt_giftbox = m_go_up.GetComponentInChildren<Button>("bt_giftbox");
            bt_giftbox.onClick.AddListener(() => {
                TInstance<HotFixCommon>.Instance.ButScaleAct(bt_giftbox.gameObject);
                UIManager.Instance.OpenUIWindow<GiftBox_Window>(UI_Type + 5);
            });
            m_ator_men = m_go_bk.GetComponentInChildren<Animator>("go_jiaju/go_men");

            // GetComponentInChildren with no path takes the first Button under the background;
            // each click flips the door animator's open flag and plays sound 6317.
            m_go_bk.GetComponentInChildren<Button>().onClick.AddListener(()=>{
                var b = m_ator_men.GetBool("open");
                m_ator_men.SetBool("open", !b);
                PlaySoundEft(6317);

            });

            // Gold and diamond both open the same shop window, and StartGoldShop or
            // StartDiamondShop picks which one it shows.
            m_go_up.GetComponentInChildren<Button>("bt_gold").onClick.AddListener(()=>{
                UIManager.Instance.OpenUIWindow<GoldShop_Window>(UI_Type + 5).StartGoldShop();
            });
            m_go_up.GetComponentInChildren<Button>("bt_daimond").onClick.AddListener(()=>{
                UIManager.Instance.OpenUIWindow<GoldShop_Window>(UI_Type + 5).StartDiamondShop();
            });



            m_go_up.GetComponentInChildren<Button>("bt_setting").onClick.AddListener(()=>{
                UIManager.Instance.OpenUIWindow<GameSetting_Window>(UI_Type + 5);
            });
            m_go_up.GetComponentInChildren<Button>("bt_rankinfo").onClick.AddListener(()=>{
            });
            m_go_up.GetComponentInChildren<Button>("bt_jiesuan").onClick.AddListener(()=>{
                // Builds a settlement request, start data for two players and over data from fixed
                // values, then opens the settlement window with them.
                MakeSettlement_Req settlement_Req = new MakeSettlement_Req();
                settlement_Req.MStars = 1;
                settlement_Req.MResult = 1;
                settlement_Req.MGold = 100;
                StartGame_Data game_Data = new StartGame_Data();
                GameOver_Data over_Data;


                
                GamePlayerData player1 = new GamePlayerData();
                player1.Id =  5014;
                player1.Name ="机智的小鱼人";
                player1.MCamp =(int)CarmpType.CampA;
                player1.MIcon =0;
                player1.MRank = 20;
                player1.MBorder = 100;
                game_Data.MLsGamePlayerData.Add(player1);
                GamePlayerData player2 = new GamePlayerData();
                player2.Id = 2;
                player2.MIcon =0;
                player2.MRank = -30;
                player2.MBorder = 100;
                player2.Name = "忧愁的波斯猫";
                player2.MCamp =(int)CarmpType.CampB;
                game_Data.MLsGamePlayerData.Add(player2);
                

                over_Data = new GameOver_Data();
                GameOverPlayerData over_player1 = new GameOverPlayerData();
                
                over_player1.Id= 1;
                over_player1.MGameResult = EGame_Result.Win;
                over_Data.MLsGameOverPlayerData.Add(over_player1);

                GameOverPlayerData over_player2 = new GameOverPlayerData();
                over_player2.Id= 2;
                over_player2.MGameResult = EGame_Result.Lose;
                over_Data.MLsGameOverPlayerData.Add(over_player2);

                // Sets the synced rank to MStars + 1, here 2; its Evt_Set also makes HeadBar
                // refresh the rank badge.
                TInstance<SyncData>.Instance.m_IRank.SetValue(settlement_Req.MStars + 1);
                UIManager.Instance.OpenUIWindow<JieSuan_Window>(UI_Type + 5).SetReward(settlement_Req, game_Data, over_Data);
            });

            m_go_up.GetComponentInChildren<Button>("bt_rank").onClick.AddListener(()=>{
                // Opens a separate instance of the gold bar window and runs its diamond and gold
                // coroutines side by side on WorkScheduler, both with 100 and 2000.
                GoldBar_Window Gold_Window =UIManager.Instance.OpenInstanceUIWindow<GoldBar_Window>(UI_Type+5);
                WorkScheduler.Instance.StartCoroutine( Gold_Window.Diamond_Action(100,2000));
                WorkScheduler.Instance.StartCoroutine( Gold_Window.Gold_Action(100,2000));
            });

            m_go_up.GetComponentInChildren<Button>("bt_gm").onClick.AddListener(()=>{
                  // Logs the canvas scaler mode and match value, the main camera's orthographic
                  // size and the screen size, then opens the GM tool window.
                  DebugHandler.Log($"uiScaleMode:{UIManagerComponent.Instance.CanvasScaler.uiScaleMode} UIMgScale:{UIManagerComponent.Instance.CanvasScaler.matchWidthOrHeight}  ScreenMatchMode:{UIManagerComponent.Instance.CanvasScaler.screenMatchMode}");
                  DebugHandler.Log($"Main orthographicSize:{CameraManagerComponent.Instance.Main_Camera.orthographicSize}");
                  DebugHandler.Log($"width:{Screen.width}height:{Screen.height}");
                  UIManager.Instance.OpenUIWindow<GmTool_Window>(UI_Type + 5);
            });
          
        }


        /// <summary>
        /// Starts looping animations named 1, 2 and 3 on Spine tracks 0 to 2; separate tracks play
        /// at the same time and layer over each other, so all three run together.
        /// </summary>
        protected void  TingYanAnim()
        {
            m_SklTingyan.AnimationState.SetAnimation(0,"1",true);
            m_SklTingyan.AnimationState.SetAnimation(1,"2",true);
            m_SklTingyan.AnimationState.SetAnimation(2,"3",true);

        }

        // 检查用户是否有解锁某个匹配类型
        protected  bool HasMatching(MatchingType mt)
        {
            // Reads the current SyncData game info; the enum is cast to int because MOpenMatchLs
            // holds the open modes as integers.
            return TInstance<SyncData>.Instance.m_VGameInfo_Msg.Value.MOpenMatchLs.Contains((int)mt);
        }


        void GameDelay_Evt_Set(uint obj)
        {
            m_ping_text.SetPing(obj);
        }

        #region class 
        // 用户头部的点击处理
        public class HeadBar 
        {
            UIHead m_uihead;
            GameObject m_go;
            public Button m_bt_head;
            Text m_text_name;
            UIRank m_ui_rank;
            public HeadBar(GameObject go)
            {
                m_go = go;
                m_text_name = m_go.GetComponentInChildren<Text>("text_name");
                m_ui_rank = new UIRank(m_go.FindChild("go_rank"));
                m_uihead = new UIHead(m_go.FindChild("go_head"));

                TInstance<SyncData>.Instance.m_VUserData_Msg.Evt_ValueChange+=M_VUserData_Msg_Evt_ValueChange;
                TInstance<SyncData>.Instance.m_IRank.Evt_Set +=M_IRank_Evt_ValueChange;

                m_bt_head = m_go.GetComponentInChildren<Button>();
             
                // Fills the display once at creation, since the listeners only fire on later
                // changes.
                RefreshData();
            }

            // 移除数据管理类中监听的事件

            public void RemoveEvent()
            {
                TInstance<SyncData>.Instance.m_VUserData_Msg.Evt_ValueChange-=M_VUserData_Msg_Evt_ValueChange;
                TInstance<SyncData>.Instance.m_IRank.Evt_Set -=M_IRank_Evt_ValueChange;

            }
           // 用户昵称数据发生变化的事件监听
            private void M_VUserData_Msg_Evt_ValueChange(UserData_Msg obj)
            {
                RefreshData();
            }
            // 玩家段位改变的事件监听
            private void M_IRank_Evt_ValueChange(int obj)
            {
                RefreshData();
            }
            // 玩家数据改变之后刷新页面整体数据数据
            public void RefreshData()
            {
                // Each refresh redraws all three parts whichever event fired, so one method serves
                // both name and rank changes.
                TInstance<HotFixCommon>.Instance.SetUserHead(m_uihead);
                m_text_name.text = TInstance<SyncData>.Instance.m_VUserData_Msg.Value.Name;

                // The rank value is a star count; GetRankRowByStar maps it to the table row the
                // badge draws.
                Rank_Row rank_Row = TInstance<GameCommon>.Instance.GetRankRowByStar(TInstance<SyncData>.Instance.m_IRank.Value);
                m_ui_rank.SetData(rank_Row);

            }

        }

        
        // 玩家匹配段位部分
        public class MatchingItem
        {
            public GameObject m_go;
            public Button m_bt_up;
            public Image m_img_upkuang;
            public Image m_img_jiaodai;
            public SkeletonGraphic m_skl_bk;
            public MatchingItem(GameObject go, int i)
            {
                m_go = go;
                // The button path is built from the index, so MatchingItem(go, 2) looks for bt_up2
                // inside go.
                m_bt_up = m_go.GetComponentInChildren<Button>($"bt_up{i}");

                m_img_jiaodai = m_go.GetComponentInChildren<Image>("img_jiaodai");
                 m_img_upkuang = m_bt_up.GetComponent<Image>();
                 m_skl_bk = m_go.GetComponentInChildren<SkeletonGraphic>("bk_sp");
            }

            public  void Bt_ClickAction()
            {
                // Scales the whole item, not just the button, between HotFixCommon.V3_SCALE2 and
                // Vector3.one.
                TInstance<HotFixCommon>.Instance.ButScaleAct2(m_go, HotFixCommon.V3_SCALE2 ,Vector3.one);
            }

            /// <summary>
            /// true locks the item: a grey tint on the button frame and Spine background, the
            /// ribbon image shown, and the Button component disabled so it stops handling clicks.
            /// false reverses each of these.
            /// </summary>
            public void SetBLock(bool b)
            {
                if(b == true)
                {
                    m_img_upkuang.color = Color.grey;
                    m_skl_bk.color = Color.grey;


                    m_img_jiaodai.SetActive(true);
                    m_bt_up.enabled = false;
                }
                else
                {
                    m_img_upkuang.color = Color.white;
                     m_skl_bk.color = Color.white;


                    m_img_jiaodai.SetActive(false);
                    m_bt_up.enabled = true;

                }
            }

        }



        #endregion

        public override void OnDestoryUI()
        {
            // Removes the HeadBar, gold bar and delay listeners so the SyncData and network
            // singletons keep no references to this window's objects after it is gone.
            base.OnDestoryUI();
            m_HeadBar.RemoveEvent();
            m_HeadBar = null;

            m_gold_bar.RemoveEvent();
            m_gold_bar = null;
            NetWorkManagerComponent.Instance.TcpNetWorkManager.GameDelay.Evt_Set -= GameDelay_Evt_Set;
        }

        public override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {

        }   

        /// <summary>
        /// Waits one second, then asks HotFixCommon to read the rank mail. While the result is -2
        /// it starts a fresh copy of itself, so it polls once a second until another value comes
        /// back.
        /// </summary>
        public IEnumerator CheckRank()
        {
            yield return new WaitForSeconds(1);
            int RankStar = TInstance<HotFixCommon>.Instance.ReadRankEmail();
            if (RankStar == -2)
            {
                WorkScheduler.Instance.StartCoroutine(CheckRank());
            }
        }
        public override void OnOpenUI()
        {
            base.OnOpenUI();
            // Each open puts the window at depth HotFixCommon.IZ5000, restarts the Spine loops and
            // begins a new rank polling chain before the guide check.
            SetZPos(HotFixCommon.IZ5000);
            TingYanAnim();
            WorkScheduler.Instance.StartCoroutine(CheckRank());
            TInstance<HotFixCommon>.Instance.CheckMainGuild();
        }
        

        public override void OnCloseUI()
        {
            base.OnCloseUI();
        }


    }
}
