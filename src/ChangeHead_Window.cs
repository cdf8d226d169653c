/*
 * Lets the player pick a head icon or border from two scrollable lists and ask the server to apply
 * it. OnInitUI builds one Head_Item per Head_Table row for each list. It also wires the tag clicks
 * and swipe gestures to SelectHeadTypeChange and registers the ChangeHeadRes handler. A tab change
 * calls RefreshSv, which shows one list, locks the items the player does not own and marks the one
 * in use. Clicking an unlocked item ticks it and previews it in m_uihead. Confirm sends that
 * item's id, and the response updates SyncData and the in-use marks.
 */
using GameFramework;
using GameMain;
using GameMain.Net;
using GameMain.UI;
using GameMain.Msg;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;
using GameMain.Table;
using DG.Tweening;

namespace HotFix
{
    public class ChangeHead_Window : UIWindowBase
    {
        #region 用到的组件
        Text m_text_shouji;

        UIHead m_uihead;

        GameObject m_go_ban;

        public Button m_bt_cha;

        public Button m_bt_confirm;

        Image m_img_jiantou;
        PropShop_Window.LeftImg_TagGroup m_Head_TagGroup;
        /// <summary>
        /// Tag of the tab last chosen; OnOpenUI reopens on it, so the window returns to the tab the
        /// player left it on.
        /// </summary>
        PropShop_Window.LeftImg_Tag m_dfsl_gs;

        GameObject m_go_left_content;
        GameObject m_go_head_content;
        GameObject m_go_headitem;


        GameObject m_go_svhead;
        GameObject m_go_svborder;


        GameObject m_go_border_content;
        GameObject m_go_borderitem;


        /// <summary>
        /// Built once in OnInitUI in Head_Table row order; RefreshSv walks these lists to set locks
        /// and in-use marks on every tab change.
        /// </summary>
        List<Head_Item> m_ls_head;

        List<Head_Item> m_ls_border;

        protected Sliding_UI m_Sliding_Xuanze;
        /// <summary>
        /// Item currently ticked, or null; confirm does nothing while it is null.
        /// </summary>
        Head_Item m_select_item;

        #endregion 



        /// <summary>
        /// Wraps one cloned list entry and pairs its Head_Row with the Prop_Row found by head id;
        /// Check_Suo uses that Prop_Row id to test ownership.
        /// </summary>
        public class Head_Item : IToggleItem
        {
            public Head_Row m_Head_Row;

            public Prop_Row m_Prop_Row;

            public GameFrameworkAction<Head_Item> Click_Act;

            Button m_bt_bk;

            Image m_img_icon;

            Image m_img_tiaofu;

            Image m_img_duigou;

            Image m_img_suo;

            Animator m_Animator_suo;

            Animator m_Animator_duigou;

            /// <summary>
            /// Set by SetLock; while true, a click plays the lock animation instead of reporting
            /// the item.
            /// </summary>
            bool m_block;

            public Head_Item(GameObject go, Head_Row hr) : base(go)
            {
                m_Head_Row = hr;
                m_Prop_Row = TInstance<GameCommon>.Instance.GetPropByHeadId(m_Head_Row.id);

                if (m_Head_Row == null || m_Prop_Row == null)
                {
                    // An entry without a matching Prop_Row could not be checked for ownership, so
                    // construction fails instead of creating it.
                    throw new GameFrameworkException("Null PropRow");
                }

                m_bt_bk = Go.GetComponentInChildren<Button>("bt_bk");

                m_img_icon = Go.GetComponentInChildren<Image>("img_icon");

                m_img_tiaofu = Go.GetComponentInChildren<Image>("img_tiaofu");

                m_img_duigou = Go.GetComponentInChildren<Image>("img_duigou");

                m_img_suo = Go.GetComponentInChildren<Image>("img_suo");

                m_bt_bk.onClick.AddListener(delegate {
                    // The click sound plays whether or not the item is locked, but only unlocked
                    // items reach Click_Act, so SelectHeadItem never receives a locked item.
                    Singleton<SoundManagerComponent>.Instance.SoundEft_Cache.PlayOneShot(6300);
                    if (m_block)
                    {
                        m_Animator_suo.SetTrigger("yaobai");
                    }
                    else
                    {
                        Click_Act.InvokeGracefully(this);
                    }
                });

                m_img_icon.sprite = TInstance<GameCommon>.Instance.GetSprite(m_Head_Row.picid);

                m_Animator_suo=m_img_suo.gameObject.GetComponent<Animator>();

                m_Animator_duigou=m_img_duigou.gameObject.GetComponent<Animator>();

                // The template this clone is made from is deactivated in OnInitUI, so the clone
                // must be activated here.
                Go.SetActive(true);
            }

            public void SetLock(bool block)
            {
                m_block = block;
                m_img_suo.SetActive(block);
            }

            public void SetTiaofuAppear(bool bappear)
            {
                m_img_tiaofu.SetActive(bappear);
            }

            public void SetDuiGouAppear(bool bappear)
            {

                // The tick is shown or hidden through the animator's appear bool rather than by
                // toggling the image.
                m_Animator_duigou.SetBool("appear",bappear);
            }
        }


        #region 常数 
        /// <summary>
        /// Tab indexes passed to each tag's SetData and compared with m_gt in RefreshSv; any value
        /// other than IHead_Tag shows the border list.
        /// </summary>
        const int IHead_Tag = 0;
        const int IBorder_Tag = 1;

        #endregion 

        #region 面板实现类

        public override void OnInitUI(GameObject go, uint id, UIType uitp, string UIName)
        {
            base.OnInitUI(go, id, uitp, UIName);

            m_go_ban = FindGameObject("img_ban");
            m_bt_cha = m_go_ban.GetComponentInChildren<Button>("bt_cha");
            m_bt_cha.onClick.AddListener(delegate
            {
                PlayAniu1_2_Sound();
                Close();
            });

            m_bt_confirm = m_go_ban.GetComponentInChildren<Button>("bt_confirm");
            m_bt_confirm.onClick.AddListener(delegate
            {
                PlayAniu1_2_Sound();

                if(m_select_item!=null)
                {
                    DebugHandler.Log(m_select_item.m_Head_Row.id);
                    ChangeHead_Req changehead_req=new ChangeHead_Req();
                    changehead_req.MHeadid=m_select_item.m_Head_Row.id;

                    // Nothing is sent when the chosen id already equals either the current icon or
                    // the current border, and the window stays open.
                    if(changehead_req.MHeadid==TInstance<SyncData>.Instance.m_VUserData_Msg.Value.HeadIcon.Icon||
                    changehead_req.MHeadid==TInstance<SyncData>.Instance.m_VUserData_Msg.Value.HeadIcon.Border)
                    {
                        return ;
                    }


                    // The window closes right after sending, without waiting for ChangeHeadRes.
                    Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.SendLockMsg(MsgBase.CreateMsgBase(NetMsgEnum.ChangeHeadReq, changehead_req));

                 

                    Close();
              
                }

               
            
            });


            m_go_left_content = m_go_ban.FindChild("xuanze_go/img_xuanze/taggroup_right");
            m_img_jiantou = m_go_left_content.GetComponentInChildren<Image>("img_jiantou");
            // The group must exist before AddXuanZeGroup runs, because that method adds each tag
            // to it.
            m_Head_TagGroup = new PropShop_Window.LeftImg_TagGroup();

            var child = m_go_left_content.FindChild("item");
            // The head tag becomes the starting tab, and the arrow is moved to it at once.
            m_dfsl_gs = AddXuanZeGroup(child, IHead_Tag);
            JianTouAct(m_dfsl_gs);


            child = m_go_left_content.FindChild("item2");
            AddXuanZeGroup(child, IBorder_Tag);


            m_uihead = new UIHead(m_go_ban.FindChild("go_head"));
            m_go_svhead = m_go_ban.FindChild("go_svhead");
            m_go_head_content = m_go_svhead.FindChild("sv_head/Viewport/Content");
            m_go_headitem = m_go_head_content.FindChild("item");
            // The templates are hidden so only the clones made below are shown; each Head_Item
            // activates its own clone.
            m_go_headitem.gameObject.SetActive(false);
            m_go_svborder = m_go_ban.FindChild("go_svborder");
            m_go_border_content = m_go_svborder.FindChild("sv_border/Viewport/Content");
            m_go_borderitem = m_go_border_content.FindChild("item");
            m_go_borderitem.gameObject.SetActive(false);
            
            m_text_shouji = m_go_ban.GetComponentInChildren<Text>("go_shouji/text_shouji");



            m_ls_head = new List<Head_Item>();

            // Both lists send clicks to SelectHeadItem, so only one item across icons and borders
            // can be ticked at a time.
            TInstance<GameCommon>.Instance.Head_Table.Ls_Head_Icon.List_ForEach(delegate (Head_Row hr) {

                Head_Item i = new Head_Item(GameMain.GameObjectUtility.CreateGameObject(m_go_headitem, m_go_head_content), hr);
                m_ls_head.Add(i);
                i.Click_Act = SelectHeadItem;
            });

            m_ls_border = new List<Head_Item>();

            TInstance<GameCommon>.Instance.Head_Table.Ls_Head_Border.List_ForEach(delegate (Head_Row hr) {

                Head_Item i = new Head_Item(GameMain.GameObjectUtility.CreateGameObject(m_go_borderitem, m_go_border_content), hr);
                m_ls_border.Add(i);

                i.Click_Act = SelectHeadItem;
            });

            
            m_Sliding_Xuanze = m_go_ban.GetComponentInChildren<Sliding_UI>("xuanze_go/img_xuanze");

            // A swipe Back or Next moves the tag group's selection and then runs the same tab
            // change as a tag click.
            m_Sliding_Xuanze.m_Sliding_Act = (e_Sliding_Type) =>
            {

                if (e_Sliding_Type == Sliding_UI.E_Sliding_Type.Back)
                {
                    m_Head_TagGroup.SetBackSelect();
                    SelectHeadTypeChange(m_Head_TagGroup.GetSelectTog() as PropShop_Window.LeftImg_Tag);
                }
                else if (e_Sliding_Type == Sliding_UI.E_Sliding_Type.Next)
                {
                    m_Head_TagGroup.SetNextSelect();
                    SelectHeadTypeChange(m_Head_TagGroup.GetSelectTog() as PropShop_Window.LeftImg_Tag);

                }
            };

            AddTcpEvent(NetMsgEnum.ChangeHeadRes, delegate (MsgBase ma, object obj)
            {
                ChangeHead_Res changehead_res = ma.Deserialize<ChangeHead_Res>();

                // A positive MResult means success. The prop_type of the returned id decides
                // whether the icon (2) or the border (3) is updated, and Check_Use moves the
                // in-use mark in that list. ValueChangeAct then notifies listeners of the user
                // data.
                if(changehead_res.MResult>0)
                {
                    Prop_Row prop_row = TInstance<GameCommon>.Instance.GetPropByHeadId(changehead_res.MHeadid);
                    if (prop_row.prop_type == 2)
                    {
                        TInstance<SyncData>.Instance.m_VUserData_Msg.Value.HeadIcon.Icon = changehead_res.MHeadid;
                        Check_Use(m_ls_head, TInstance<SyncData>.Instance.m_VUserData_Msg.Value.HeadIcon.Icon);



                    }
                    else if (prop_row.prop_type == 3)
                    {
                        TInstance<SyncData>.Instance.m_VUserData_Msg.Value.HeadIcon.Border = changehead_res.MHeadid;
                        Check_Use(m_ls_border, TInstance<SyncData>.Instance.m_VUserData_Msg.Value.HeadIcon.Border);

                    }
                    TInstance<SyncData>.Instance.m_VUserData_Msg.ValueChangeAct();



                }
                else
                {
                    // Failures show the text for code 18 together with the result value.
                    TInstance<HotFixCommon>.Instance.AlertTextCode(18, changehead_res.MResult);

                }
            });
            


            // Starts with no item selected; no tick has been shown yet, so clearing the field
            // alone is enough.
            ResetSelectHead();

            m_Head_TagGroup.SetDefault(IHead_Tag);



        }

        /// <summary>
        /// Passing null only clears the current tick. Otherwise the new item is ticked and
        /// previewed in m_uihead; ticking A and then B hides A's tick and shows B's.
        /// </summary>
        public void SelectHeadItem(Head_Item hi)
        {
            if (m_select_item!=null)
            {
                m_select_item.SetDuiGouAppear(false);
            }

            m_select_item=hi;


            if (m_select_item!= null)
            {
                m_select_item.SetDuiGouAppear(true);
                m_uihead.SetByHeadRow(hi.m_Head_Row);

            }
        }

        /// <summary>
        /// Unlike SelectHeadItem(null), this leaves any visible tick in place, so it fits only a
        /// state where no tick is on screen.
        /// </summary>
        public void ResetSelectHead()
        {
            m_select_item=null;
        }


        /// <summary>
        /// Locks every item whose Prop_Row id is absent from Ls_item and unlocks the rest. For
        /// example, owned ids {101} with items of prop ids 101 and 102 leave only the second
        /// locked. Locks are recomputed on each call, so items gained later unlock on the next
        /// RefreshSv.
        /// </summary>
        void Check_Suo(List<Head_Item> Ls_head,List<Item_Msg> Ls_item)
        {
            Ls_head.List_ForEach(delegate (Head_Item hi) {
                
                if(Ls_item.List_Find(delegate (Item_Msg item_msg)
                {
                    if (item_msg.Id == hi.m_Prop_Row.id)
                    {
                        return true;
                    }
                    return false;
                })==null)
                {

                    hi.SetLock(true);
                }
                else
                {
                    hi.SetLock(false);

                }

            });

        }

        /// <summary>
        /// Shows the in-use mark on each item whose Head_Row id equals headid and hides it on every
        /// other item; if nothing matches, every mark is hidden.
        /// </summary>
        void Check_Use(List<Head_Item> Ls_head, int headid)
        {
            Ls_head.List_ForEach(delegate (Head_Item hi) {

                if (hi.m_Head_Row.id == headid)
                {
                    hi.SetTiaofuAppear(true);
                }
                else
                {
                    hi.SetTiaofuAppear(false);

                }

            });

        }




        /// <summary>
        /// Owned props of type 2 are icons and type 3 are borders, matching the response handler.
        /// The text shows owned count over table size; 3 owned of 10 rows gives 3/10.
        /// </summary>
        public void RefreshSv(int gt)
        {
          
                
            
            

            if (gt == IHead_Tag)
            {
                m_go_svhead.SetActive(true);
                m_go_svborder.SetActive(false);
                List<Item_Msg> Ls_item = TInstance<SyncData>.Instance.GetPropByType(2);

                Check_Suo(m_ls_head,Ls_item);
                Check_Use(m_ls_head, TInstance<SyncData>.Instance.m_VUserData_Msg.Value.HeadIcon.Icon);

                m_text_shouji.text = Ls_item.Count + "/" + TInstance<GameCommon>.Instance.Head_Table.Ls_Head_Icon.Count;

            }
            else 
            {
                m_go_svhead.SetActive(false);
                m_go_svborder.SetActive(true);
                List<Item_Msg> Ls_item= TInstance<SyncData>.Instance.GetPropByType(3);
                
                Check_Suo(m_ls_border, Ls_item);
                Check_Use(m_ls_border, TInstance<SyncData>.Instance.m_VUserData_Msg.Value.HeadIcon.Border);
            
                m_text_shouji.text = Ls_item.Count + "/" + TInstance<GameCommon>.Instance.Head_Table.Ls_Head_Border.Count;

            }

        }



        /// <summary>
        /// Builds a tag for the given tab index, routes its clicks to SelectHeadTypeChange and adds
        /// it to the group the swipe handler steps through.
        /// </summary>
        PropShop_Window.LeftImg_Tag AddXuanZeGroup(GameObject go_Tag, int index)
        {
            PropShop_Window.LeftImg_Tag tog_tag = new PropShop_Window.LeftImg_Tag(go_Tag);
            tog_tag.SetData(index);


            tog_tag.m_Act_Click = SelectHeadTypeChange;
            m_Head_TagGroup.AddTogItem(tog_tag);

            return tog_tag;
        }


        /// <summary>
        /// Switching tabs clears the selection and its tick. Otherwise confirm could send an item
        /// from the hidden list.
        /// </summary>
        void SelectHeadTypeChange(PropShop_Window.LeftImg_Tag gk_tag)
        {
            SelectHeadItem(null);
            m_dfsl_gs = gk_tag;
            RefreshSv(gk_tag.m_gt);
            JianTouAct(gk_tag);
        }

        /// <summary>
        /// Moves the arrow to the tag in two tweens: first 10 units past the target in the
        /// direction of travel, then back onto it. An arrow at y 0 and a tag at y -50 gives -60
        /// then -50; a tag at 50 gives 60 then 50.
        /// </summary>
        void JianTouAct(PropShop_Window.LeftImg_Tag gk_tag)
        {

            float midmoveposy = gk_tag.Go.transform.localPosition.y + 10;

            if(gk_tag.Go.transform.localPosition.y<m_img_jiantou.transform.localPosition.y)
            {
                midmoveposy = gk_tag.Go.transform.localPosition.y -10;
            }


            float startendmoveposy = gk_tag.Go.transform.localPosition.y;

            // The comparison is exact float equality, so an arrow already on the tag gets no
            // tween.
            if (m_img_jiantou.transform.localPosition.y== startendmoveposy)
            {
                //一样就不管
                return;
            }

         

            Sequence mySequence = DOTween.Sequence();
       


            mySequence.Append(m_img_jiantou.transform.DOLocalMoveY(midmoveposy, HotFixCommon.TUI_OPEN2));
            mySequence.Append(m_img_jiantou.transform.DOLocalMoveY(startendmoveposy, HotFixCommon.TUI_OPEN3));
        }






        /// <summary>
        /// Runs on every open after the selection has been cleared, so m_uihead is set through
        /// SetUserHead instead of showing the last previewed item.
        /// </summary>
        public void RefreshData()
        {
           
            TInstance<HotFixCommon>.Instance.SetUserHead(m_uihead);

            
        }





        public override void OnOpenUI()
        {
            base.OnOpenUI();
            // Reopens on the last tab; this clears the selection and recomputes locks, in-use
            // marks and the count, because owned props may have changed while the window was
            // closed.
            SelectHeadTypeChange(m_dfsl_gs);

            m_Head_TagGroup.SetDefault(m_dfsl_gs);

            RefreshData();
            Play_Fanshu_Sound();
        }

        public override void OnCloseUI()
        {
            base.OnCloseUI();
        }





        #endregion 

    }
}
