/*
 * Runs the gift box popup, which has one left tag and a daily box panel. The tag group reuses
 * PropShop_Window's tag classes, and selecting a tag refreshes the right panel and slides the
 * arrow to it. The buy button sends a daily gift request only when SyncData allows it. A
 * successful reply stamps today's day of year into the user's gift box data and disables the
 * button. It then runs a coroutine that opens the box, waits three seconds, shows the received
 * items and refreshes the panel.
 */
using DG.Tweening;
using GameFramework;
using GameMain;
using GameMain.Async;
using GameMain.Msg;
using GameMain.Net;
using GameMain.UI;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix
{
    public class  GiftBox_Window:UIWindowBase
    {
        PropShop_Window.LeftImg_TagGroup m_GiftBox_TagGroup;
        PropShop_Window.LeftImg_Tag m_dfsl_gs;
        /// <summary>
        /// Index of the only tag, and the value RefreshSv checks to show the daily box panel.
        /// </summary>
        private const int IDailyBox_Tag = 0;
        GameObject m_go_ban; // 主背景
        public Button m_bt_cha; // 界面关闭Button
        //左侧选择区域部分
        GameObject m_go_left_content; // 一级界面Content
        Image m_img_jiantou;//选择箭头
        DailyBox_Item m_dailybox_item; // 每日宝箱Item
        //右侧显示每日宝箱部分
        GameObject m_go_giftbox_content;

        public override void OnInitUI(GameObject go, uint id, UIType uitp, string UIName)
        {
            base.OnInitUI(go, id, uitp, UIName);
            m_go_ban = FindGameObject("img_ban");
            m_bt_cha = m_go_ban.GetComponentInChildren<Button>("bt_cha");
            m_bt_cha.onClick.AddListener(() =>
            {
                PlayAniu1_2_Sound();
                Close();
                
            });


            m_go_left_content = m_go_ban.FindChild("xuanze_go/img_xuanze/taggroup_right");
            m_img_jiantou = m_go_left_content.GetComponentInChildren<Image>("img_jiantou");
            m_GiftBox_TagGroup = new PropShop_Window.LeftImg_TagGroup();
            GameObject go_Tag = m_go_left_content.FindChild("item");
            // The created tag becomes the current selection, which OnOpenUI reselects each time.
            m_dfsl_gs = AddXuanZeGroup(go_Tag, IDailyBox_Tag);
            JianTouAct(m_dfsl_gs);

          

            AddTcpEvent(NetMsgEnum.Res_Get_Rank_Reward, (MsgBase ma, object obj) => 
            {
                GiftBox_Reward_Res giftBox_Reward_Res = ma.Deserialize<GiftBox_Reward_Res>();
                // A negative MResult shows alert text 60 and leaves the stored data and the button
                // untouched.
                if (giftBox_Reward_Res.MResult<0)
                {
                   
                    TInstance<HotFixCommon>.Instance.AlertText(60);
                    return;
                }
                
                // Records the day locally and disables the button at once, so a non-interactable
                // button cannot send another request while the opening animation runs.
                TInstance<SyncData>.Instance.m_VUserData_Msg.Value.MGiftBox.MTDaliybox = DateTime.Now.DayOfYear;
                m_dailybox_item.m_bt_buy.interactable = false;
                WorkScheduler.Instance.StartCoroutine( GiftBox_Action(giftBox_Reward_Res));

            });


            m_go_giftbox_content = m_go_ban.FindChild("go_dailybox");
            m_dailybox_item = new DailyBox_Item(m_go_giftbox_content);
            m_dailybox_item.m_bt_buy.onClick.AddListener(() => {
              
                // The click does nothing when SyncData reports the daily gift as unavailable.
                if (TInstance<SyncData>.Instance.CanGetGiftBox(GiftBoxType.Daiily_Gift))
                {
                    GiftBox_Reward_Req req = new GiftBox_Reward_Req();
                    req.MGiftboxType = GiftBoxType.Daiily_Gift;
                    NetWorkManagerComponent.Instance.TcpNetWorkManager.SendLockMsg(MsgBase.CreateMsgBase(NetMsgEnum.Req_Get_Rank_Reward, req));
                }
                
            });

          

        }

        public IEnumerator GiftBox_Action( GiftBox_Reward_Res giftBox_Reward_Res)
        {
            // Opens the box and plays its particle effect, then waits three seconds before the
            // item window opens.
            m_dailybox_item.DakaiAct();
             yield return new WaitForSeconds(3);
            AlertGetProp_Window alertGetProp_Window = UIManager.Instance.OpenInstanceUIWindow<AlertGetProp_Window>(UIType.AlertGetProp_Window);
            // The same item list feeds both the alert window and the gold bar animation.
            alertGetProp_Window.SetGetPropItem(giftBox_Reward_Res.MBoxMsg.ListItems,61);

            TInstance<HotFixCommon>.Instance.ShowGoldBar_Action(giftBox_Reward_Res.MBoxMsg.ListItems);


            // Refreshes from the updated data so the button and box state match after the reward.
            RefreshSv(IDailyBox_Tag);
            yield return null;
        }

        private PropShop_Window.LeftImg_Tag AddXuanZeGroup(GameObject go_Tag,int index)
        {
            PropShop_Window.LeftImg_Tag gk_tag = new PropShop_Window.LeftImg_Tag(go_Tag);
            gk_tag.SetData(index);
            gk_tag.m_Act_Click = SelectGoldTypeChange;
            m_GiftBox_TagGroup.AddTogItem(gk_tag);
            return gk_tag;
        }


        private void SelectGoldTypeChange(PropShop_Window.LeftImg_Tag gk_tag)
        {
            m_dfsl_gs = gk_tag;
            int gt = gk_tag.m_gt;
            RefreshSv(gt);
            JianTouAct(gk_tag);

        }

        
        /// <summary>
        /// Only tag 0 has a panel; any other value changes nothing. The particle is hidden, then
        /// the button and box animator are set from CanGetGiftBox: unavailable gives a disabled
        /// button and an open box, available gives the reverse.
        /// </summary>
        public void RefreshSv(int gt)
        {
            if(gt == IDailyBox_Tag)
            {
                m_go_giftbox_content.SetActive(true);

                m_dailybox_item.m_ptc_box.SetActive(false);
                if (!TInstance<SyncData>.Instance.CanGetGiftBox(GiftBoxType.Daiily_Gift))
                {
                    m_dailybox_item.m_bt_buy.interactable = false;
                    m_dailybox_item.m_ator_box.SetBool("open", true);
                    
                }
                else {
                    
                    m_dailybox_item.m_bt_buy.interactable = true;
                    m_dailybox_item.m_ator_box.SetBool("open", false);
                }
                 
            }
            
        }
        #region 动画部分

        private void JianTouAct(PropShop_Window.LeftImg_Tag gk_tag)
        {
            // The arrow overshoots the tag by 10 in the direction it travels, then settles on it.
            // Example: with the arrow at y 0, a tag at 100 gives 110 then 100, and a tag at -50
            // gives -60 then -50.
            float targeny = gk_tag.Go.transform.localPosition.y+10;
            if(gk_tag.Go.transform.localPosition.y< m_img_jiantou.transform.localPosition.y)
            {
                targeny = gk_tag.Go.transform.localPosition.y-10;
            }
            float liney = gk_tag.Go.transform.localPosition.y;
            // When the arrow already sits on the tag, no tween is built.
            if(m_img_jiantou.transform.localPosition.y == liney)
            {
                return;
            }
            Sequence sequence = DOTween.Sequence();
            sequence.Append(m_img_jiantou.transform.DOLocalMoveY(targeny,HotFixCommon.TUI_OPEN2));
            sequence.Append(m_img_jiantou.transform.DOLocalMoveY(liney,HotFixCommon.TUI_OPEN3));

        }
        #endregion


        public override void OnOpenUI()
        {
            base.OnOpenUI();
            Play_Charu_Sound();
            // Reselecting the current tag refreshes the panel from current data and moves the
            // arrow each time the window opens.
            SelectGoldTypeChange(m_dfsl_gs);
        }
        public override void OnCloseUI()
        {
            base.OnCloseUI();
        }

        //dailybox Item
        public class DailyBox_Item
        {
            public GameObject m_go;
            public Button m_bt_buy;
            public Animator m_ator_box;
            public PtcEftShow m_ptc_box;
            public GameObject m_go_box;
            
            public DailyBox_Item(GameObject go)
            {
                m_go = go;
                m_bt_buy = m_go.GetComponentInChildren<Button>("bt_buy");
                m_go_box =  m_go.FindChild("go_baoxiang");
                m_ptc_box= m_go_box.GetComponentInChildren<PtcEftShow>("part_zhanshi");
                m_ator_box = m_go_box.GetComponent<Animator>();
                
                // The particle starts hidden; DakaiAct plays it when the box opens.
                m_ptc_box.SetActive(false);
            }
            public void  DakaiAct()
            {
                m_ator_box.SetBool("open",true);
                m_ptc_box.PlayEft();
            }

        }

    }

    

 
}
