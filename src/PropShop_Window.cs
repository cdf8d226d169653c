/*
 * Runs the skin shop. A left column of game-type tags filters a scroll list of purchasable skins,
 * selecting a skin previews its Spine animation, and the buy button validates the choice and then
 * sends a purchase request. OnInitUI builds a tag for index 0 plus one per game type the player
 * has, one Skin_Item per entry in Ls_AllShopSkin, and the purchase-response handler. Tag clicks,
 * vertical swipes, a successful purchase and reopening all pass through SelectGameTypeChange,
 * which refilters the list with RefreshSkinSv, clears the selection and moves the arrow. m_dfsl_gs
 * remembers the last tag across these calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameMain;
using GameFramework;
using GameMain.Table;
using GameMain.UI;
using Spine.Unity;
using DG.Tweening;
using GameMain.Net;
using GameMain.Async;
using GameMain.Msg;

namespace HotFix
{
    public class PropShop_Window : UIWindowBase
    {
        /// <summary>
        /// This Spine graphic previews the selected skin's animation and stays hidden while nothing
        /// is selected.
        /// </summary>
        SkeletonGraphic m_sp_display;


        GameObject m_go_ban;

        public Button m_bt_cha;

        public Button m_bt_buy;
        Animator m_buy_amtor;

        ScrollRect m_sv_skin;

        GameObject m_go_skinitem;

        GameObject m_go_skin_content;

        /// <summary>
        /// Holds one item per shop skin, created once in OnInitUI in Ls_AllShopSkin order.
        /// RefreshSkinSv reuses these items by index and never creates new ones.
        /// </summary>
        List<Skin_Item> m_ls_skinitem;

        GameObject m_go_gameskin_content;

        Image m_img_jiantou;

        LeftImg_TagGroup m_GameSkin_TagGroup;

        /// <summary>
        /// The selected skin, or null. The buy button stops while it is null, and every list
        /// refresh resets it to null.
        /// </summary>
        Skin_Item m_Select_Skin = null;


        /// <summary>
        /// The last chosen game-type tag. OnOpenUI restores it, and a successful purchase redraws
        /// the list for it.
        /// </summary>
        LeftImg_Tag m_dfsl_gs;


        /// <summary>
        /// An empty subclass: all of its toggle behaviour comes from IToggleGroup.
        /// </summary>
        public class LeftImg_TagGroup : IToggleGroup
        {

        }
        /// <summary>
        /// A tag in the left column. m_gt holds the game type index it filters by; RefreshSkinSv
        /// treats any index outside 1 to 4 (the first tag uses 0) as showing every owned game type.
        /// </summary>
        public class LeftImg_Tag : IToggleItem
        {
            Animator m_Animator;
            public int m_gt;
            public Button m_btbk;
            public GameFrameworkAction<LeftImg_Tag> m_Act_Click;
            public LeftImg_Tag(GameObject go) : base(go)
            {
                m_Animator = go.GetComponent<Animator>();
                m_btbk = go.GetComponentInChildren<Button>("bt_bk");

                // On click it plays a sound, calls Select_Click, and then notifies the window
                // through m_Act_Click, but only if a handler is set.
                m_btbk.onClick.AddListener(() =>
                {
                    SoundManagerComponent.Instance.SoundEft_Cache.PlayOneShot(6300);
                    Select_Click();
                    m_Act_Click?.InvokeGracefully(this);
                });
            }
            public void SetBt_Enable(bool b)
            {
                m_btbk.enabled = b;
                if (!b)
                {
                    m_btbk.GetComponent<Image>().color = Color.gray;
                }

            }
            /// <summary>
            /// Stores the game type index and makes the tag visible. OnInitUI calls this only for
            /// slots it keeps, and hides the slots for game types the player lacks.
            /// </summary>
            public void SetData(int gt)
            {


                m_gt = gt;
                Go.SetActive(true);
            }
            /// <summary>
            /// Show and Hide also set the animator's select flag, so the highlight animation
            /// follows the toggle state.
            /// </summary>
            public override void Show()
            {
                base.Show();
                m_Animator.SetBool("select", true);
            }

            public override void Hide()
            {
                base.Hide();
                m_Animator.SetBool("select", false);
            }

        }
        /// <summary>
        /// One entry in the skin list. Its m_skin_info is replaced by SetData whenever the list is
        /// refiltered, so an item does not stay tied to the skin it was built with.
        /// </summary>
        class Skin_Item : IToggleItem
        {
            public Skin_TbInfo m_skin_info;
            Image m_img_icon;
            Text m_text_name;

            Image m_img_gou;
            Text m_text_gold;
            Image m_img_yongyou;
            Image m_img_gold;
            Button m_bt_bk;
            Animator m_Animator;

            public GameFrameworkAction<Skin_Item> m_Act_Click;


            /// <summary>
            /// The constructor only caches widgets and the initial info. Nothing is drawn until
            /// SetData is called.
            /// </summary>
            public Skin_Item(GameObject go, Skin_TbInfo sk_tbif) : base(go)
            {
                m_skin_info = sk_tbif;
                m_bt_bk = go.GetComponentInChildren<Button>("bt_bk");

                m_img_icon = go.GetComponentInChildren<Image>("img_icon");
                m_text_name = go.GetComponentInChildren<Text>("img_tiaokuang1/text_name");

                m_img_gou = go.GetComponentInChildren<Image>("img_tiaokuang2/img_gou");
                m_text_gold = go.GetComponentInChildren<Text>("img_tiaokuang2/text_gold");
                m_img_gold = go.GetComponentInChildren<Image>("img_tiaokuang2/img_gold");
                m_Animator = go.GetComponent<Animator>();
                m_img_yongyou = go.GetComponentInChildren<Image>("img_tiaofu");
                // A click only reports this item to the window. SelectSkinAct decides the
                // selection and deselects the previous item.
                m_bt_bk.onClick.AddListener(() =>
                {
                    SoundManagerComponent.Instance.SoundEft_Cache.PlayOneShot(6300);
                    m_Act_Click?.InvokeGracefully(this);
                });
            }
            public void SetData(Skin_TbInfo skin_info)
            {

                m_skin_info = skin_info;
                m_text_name.text = skin_info.m_Skin_Row.text;


                // The owned badge appears whenever SyncData has an entry for this skin's prop id.
                // The price is filled in either way.
                var prop =SyncData.Instance.GetProp(skin_info.m_Prop_Row.id);
                if (prop != null)
                {
                    m_img_yongyou.SetActive(true);
                }
                else
                {
                    m_img_yongyou.SetActive(false);
                }

                m_text_gold.text = skin_info.m_PropShop_Row.price.ToString();
                m_img_icon.sprite = GameCommon.Instance.GetSprite(skin_info.m_Skin_Row.picid);
                // Resizes the icon to its sprite's own size, so each skin picture keeps its native
                // dimensions rather than the prefab's rect.
                m_img_icon.SetNativeSize();

                // The currency icon follows the shop row's price type, so one item prefab serves
                // any currency.
                m_img_gold.sprite = GameCommon.Instance.GetSpriteByPriceType(skin_info.m_PropShop_Row.pricetype);

            }
            public void SetSelect(bool b)
            {

                m_Animator.SetBool("select", b);
            }
            public void SetActive(bool b)
            {
                Go.SetActive(b);
            }
        }


        /// <summary>
        /// A template effect that stays inactive. Each time a skin is selected, a copy of it is
        /// spawned at its position.
        /// </summary>
        GameMain.PtcEftShow_AutoDel m_Pes_Ad;
        GameObject m_go_zhanshi;

        /// <summary>
        /// Detects swipes on the tag column. Up steps back to the previous tag and down steps to
        /// the next.
        /// </summary>
        protected GameMain.UI.Sliding_UI m_Sliding_Xuanze;


        public override void OnInitUI(GameObject go, uint id, GameMain.UI.UIType uitp, string UIName)
        {
            base.OnInitUI(go, id, uitp, UIName);

            m_go_ban = FindGameObject("img_ban");
            m_bt_cha = m_go_ban.GetComponentInChildren<Button>("bt_cha");
            m_bt_cha.onClick.AddListener(() =>
            {
                PlayAniu1_1_Sound();
              
                Close();
            });


            m_bt_buy = m_go_ban.GetComponentInChildren<Button>("bt_buy");
            m_buy_amtor = m_go_ban.GetComponentInChildren<Animator>("bt_buy");
            // Checks run in order: a skin must be selected, it must not already be owned, and it
            // must be affordable. Each failed check shows an alert and stops. Only after all three
            // pass does a confirmation window open, and the request is sent only from that
            // window's confirm callback.
            m_bt_buy.onClick.AddListener(() =>
            {
                PlayAniu1_1_Sound();
               
                // The press animation plays before the checks, so it runs even when a check
                // rejects the purchase.
                m_buy_amtor.SetTrigger("press");
                if(m_Select_Skin == null)
                {
                    TInstance<HotFixCommon>.Instance.AlertText(7);
                    return;
                }
                var prop = SyncData.Instance.GetProp(m_Select_Skin.m_skin_info.m_Prop_Row.id);
                if (prop != null)
                {
                    TInstance<HotFixCommon>.Instance.AlertText(6);
                    return;
                }
                if(!SyncData.Instance.CanConsume(m_Select_Skin.m_skin_info.m_PropShop_Row.pricetype,m_Select_Skin.m_skin_info.m_PropShop_Row.price))
                {
                    AlertShop(-1);
                    return;
                }

                // The opened window is returned, which lets the confirm action be attached before
                // RequstBuy is called with the price type and price.
                var scw =UIManager.Instance.OpenInstanceUIWindow<SecondaryConfirm_Buy_Window>( UI_Type+1);
                // The callback reads m_Select_Skin when confirm is pressed, not when the dialog
                // opened, so it buys the skin selected at that moment.
                scw.m_Act_Confirm = () =>
                  {
                      DebugHandler.Log("buy");
                      Buy_Prop_Req buy_Prop_Req = new Buy_Prop_Req();
                      buy_Prop_Req.MPropshopId = m_Select_Skin.m_skin_info.m_PropShop_Row.id;
                      // The result comes back as s2crPropshopbuyres and is handled by the TCP
                      // event registered further down in OnInitUI.
                      Singleton<NetWorkManagerComponent>.Instance.TcpNetWorkManager.SendLockMsg(MsgBase.CreateMsgBase(NetMsgEnum.s2crPropshopbuyreq, buy_Prop_Req));
                  };
                scw.RequstBuy(m_Select_Skin.m_skin_info.m_PropShop_Row.pricetype,m_Select_Skin.m_skin_info.m_PropShop_Row.price);
            });

            m_go_zhanshi = m_go_ban.FindChild("img_zhanshi");
            m_sp_display = m_go_ban.GetComponentInChildren<SkeletonGraphic>("img_zhanshi/sp_display");
            // The preview stays hidden until the first skin is selected.
            m_sp_display.gameObject.SetActive(false);

            m_Pes_Ad = m_go_ban.GetComponentInChildren<GameMain.PtcEftShow_AutoDel>("img_zhanshi/part_kuang");
            m_Pes_Ad.Go.SetActive(false);

            // The tag column has fixed slots, item through item5. The first slot is always added
            // as tag 0; each other slot is added only if SyncData reports its game type, and is
            // hidden otherwise.
            m_go_gameskin_content = m_go_ban.FindChild("xuanze_go/img_xuanze/taggroup_right");

            m_img_jiantou = m_go_gameskin_content.GetComponentInChildren<Image>("img_jiantou");
            m_GameSkin_TagGroup = new LeftImg_TagGroup();
            var go_tag = m_go_gameskin_content.FindChild("item");
            m_dfsl_gs = AddXuanZeGroup(go_tag, 0);
            // The arrow starts at the first tag.
            JianTouAct(m_dfsl_gs);

            go_tag = m_go_gameskin_content.FindChild("item2");
            if (SyncData.Instance.HasGameType(1))
            {
                AddXuanZeGroup(go_tag, 1);
            }
            else
            {
                go_tag.SetActive(false);
            }

            go_tag = m_go_gameskin_content.FindChild("item3");

            if (SyncData.Instance.HasGameType(2))
            {
                AddXuanZeGroup(go_tag, 2);
            }
            else
            {
                go_tag.SetActive(false);
            }

            go_tag = m_go_gameskin_content.FindChild("item4");
            if (SyncData.Instance.HasGameType(3))
            {
                AddXuanZeGroup(go_tag, 3);
            }
            else
            {
                go_tag.SetActive(false);
            }

            go_tag = m_go_gameskin_content.FindChild("item5");
            if (SyncData.Instance.HasGameType(4))
            {
                AddXuanZeGroup(go_tag, 4);
            }
            else
            {
                go_tag.SetActive(false);
            }


            // SetDefault(0) runs before any list refresh, and the selection is cleared so no skin
            // counts as chosen after init.
            m_GameSkin_TagGroup.SetDefault(0);
            m_Select_Skin = null;




            m_Sliding_Xuanze = m_go_ban.GetComponentInChildren<GameMain.UI.Sliding_UI>("xuanze_go/img_xuanze");
            // Whichever tag a swipe lands on is passed to SelectGameTypeChange, the same way a
            // click is.
            m_Sliding_Xuanze.m_Sliding_Act = (GameMain.UI.Sliding_UI.E_Sliding_Type e_Sliding_Type) =>
               {
                   if (e_Sliding_Type == GameMain.UI.Sliding_UI.E_Sliding_Type.Up)
                   {
                       m_GameSkin_TagGroup.SetBackSelect();
                       SelectGameTypeChange(m_GameSkin_TagGroup.GetSelectTog() as LeftImg_Tag);
                   }
                   else if (e_Sliding_Type == GameMain.UI.Sliding_UI.E_Sliding_Type.Down)
                   {
                       m_GameSkin_TagGroup.SetNextSelect();
                       SelectGameTypeChange(m_GameSkin_TagGroup.GetSelectTog() as LeftImg_Tag);
                   }
               };

            m_sv_skin = m_go_ban.GetComponentInChildren<ScrollRect>("sv_skin");
            var go_sv = m_sv_skin.gameObject;

            // Content is both the parent for new items and the holder of the item template. The
            // template is hidden so it never shows as an entry itself.
            m_go_skin_content = m_go_skinitem = go_sv.FindChild("Viewport/Content");
            m_go_skinitem = m_go_skin_content.FindChild("item");
            m_go_skinitem.SetActive(false);

            m_ls_skinitem = new List<Skin_Item>();

            // Creates one item per shop skin up front. RefreshSkinSv later fills and shows these
            // items by index.
            GameCommon.Instance.Ls_AllShopSkin.List_ForEach(sk_info =>
            {
                var item = new Skin_Item(m_go_skinitem.CreateGameObject(m_go_skin_content), sk_info);
                item.m_Act_Click = SelectSkinAct;
                m_ls_skinitem.Add(item);
            });


            // A positive MResult means the purchase succeeded. Any other value is passed to
            // AlertShop as a result code.
            AddTcpEvent(NetMsgEnum.s2crPropshopbuyres, (ma, obj) =>
            {
                var msg = ma.Deserialize<Buy_Prop_Res>();
                if(msg.MResult>0)//成功
                {
                    var alert =  UIManager.Instance.OpenInstanceUIWindow<AlertGetProp_Window>(UI_Type+1);
                    var ls_v = new List<Prop_TbInfo>();

                    var temprop = GameCommon.Instance.PropShop_Table.GetRowById(msg.MPropshopId);
                    // Local currency is deducted using the shop row named in the response, not the
                    // skin still selected in the window.
                    SyncData.Instance.TryConsume(temprop.pricetype, temprop.price);
                    // Goods type 1 links into the prop table. Only props of the skin type are
                    // recorded as owned, but the get-prop alert lists one unit of the prop either
                    // way.
                    if (temprop.goodstype == 1)//道具
                    {
                        var pr = GameCommon.Instance.Prop_Table.GetRowById(temprop.link);

                        if (pr.prop_type == (int)PropType_Type.Skin)
                        {
                            SyncData.Instance.SetProp(pr.id, 1);
                        }
                        var v = new Prop_TbInfo();
                        v.m_nub = 1;
                        v.m_Prop_Row = pr;
                        ls_v.Add(v);
                        alert.SetGetPropItem(ls_v, 19);

                    }
                    // Fires the bag change event, then redraws the current tag so the owned badge
                    // updates and the selection is cleared.
                    SyncData.Instance.m_VBag_Msg.ValueChangeAct();
                    SelectGameTypeChange(m_dfsl_gs);

                    return;
                }
                AlertShop(msg.MResult);
            });


            // The initial list uses index 0, which RefreshSkinSv treats as every owned game type,
            // matching the first tag.
            RefreshSkinSv(0);

        }

        /// <summary>
        /// The buy button passes -1 when CanConsume fails, and that case shows text 10. Any other
        /// value is appended to text row 11. For example, code 3 shows that row's text followed by
        /// 3.
        /// </summary>
        public void AlertShop(int id)
        {
            if(id==-1)
            {
                TInstance<HotFixCommon>.Instance.AlertText(10);
                return;
            }
            else
            {
                var text_ro = Text_Table.GetRowById(11);
                TInstance<HotFixCommon>.Instance.AlertText(text_ro.text + id);
            }
        }
        /// <summary>
        /// Wraps a tag slot, stores its game type index, points its click at SelectGameTypeChange
        /// and registers it with the group. The tag is returned so OnInitUI can keep the first one.
        /// </summary>
        LeftImg_Tag AddXuanZeGroup(GameObject go_Tag, int index)
        {
            var item = new LeftImg_Tag(go_Tag);
            
            item.SetData(index);
            item.m_Act_Click = SelectGameTypeChange;
            m_GameSkin_TagGroup.AddTogItem(item);
            return item;
        }



        /// <summary>
        /// 选择皮肤
        /// </summary>
        /// <param name="skin_item"></param>
        void SelectSkinAct(Skin_Item skin_item)//单选
        {
            // Deselects the previous item first so only one skin is highlighted at a time. Passing
            // null clears the selection and hides the preview.
            if (m_Select_Skin != null)
            {
                m_Select_Skin.SetSelect(false);
            }

            m_Select_Skin = skin_item;
            if(m_Select_Skin!=null)
            {
                // Spawns a copy of the hidden frame effect under the showcase at the template's
                // local position. The template itself stays inactive.
                m_go_zhanshi.CreateAndGetComponent<PtcEftShow_AutoDel>(m_Pes_Ad.Go).PlayEft(m_Pes_Ad.Go.transform.localPosition);

                m_Select_Skin.SetSelect(true);
                m_sp_display.gameObject.SetActive(true);
                // The preview coroutine runs on the WorkScheduler singleton and uses the skin's
                // first anim id.
                Singleton<WorkScheduler>.Instance.StartCoroutine(DiplayAnim(m_Select_Skin.m_skin_info.m_Skin_Row.anim_id[0]));
            }
            else
            {
                m_sp_display.gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// Waits 0.3 seconds, then loads the skeleton asset by id, reinitialises the graphic and
        /// loops its zhanshi animation on track 0. The manual Update applies the first pose
        /// immediately.
        /// </summary>
        public IEnumerator DiplayAnim(int id)
        {
            yield return new WaitForSeconds(0.3f);
            m_sp_display.skeletonDataAsset = ResourcesManagerComponent.Instance.ResourcesManagerMoudle.LoadAssetById<SkeletonDataAsset>(id);
            m_sp_display.Initialize(true);
            m_sp_display.AnimationState.SetAnimation(0, "zhanshi", true);
            m_sp_display.Update();
            yield return null;
        }

        /// <summary>
        /// 箭头执行动画
        /// </summary>
        /// <param name="gk_tag"></param>
        void JianTouAct(LeftImg_Tag gk_tag)
        {
            // The arrow overshoots the tag by 10 units in its direction of travel, then settles on
            // the tag. For example, with the arrow at y 0 and the tag at y -80, it moves to -90
            // and then to -80.
            var overshoot_y = gk_tag.Go.transform.localPosition.y + 10;
            if (gk_tag.Go.transform.localPosition.y < m_img_jiantou.transform.localPosition.y)
            {
                overshoot_y = gk_tag.Go.transform.localPosition.y - 10;
            }
            float target_y = gk_tag.Go.transform.localPosition.y;
            // No tween runs when the arrow is already level with the tag, for example when the
            // same tag is chosen again.
            if (m_img_jiantou.transform.localPosition.y == target_y)
            {
                return;
            }

            var sq = DOTween.Sequence();
            sq.Append(m_img_jiantou.transform.DOLocalMoveY(overshoot_y, HotFixCommon.TUI_OPEN2));
            sq.Append(m_img_jiantou.transform.DOLocalMoveY(target_y, HotFixCommon.TUI_OPEN3));
        }


        /// <summary>
        /// This is the common path for tag clicks, swipes, purchases and reopening: it records the
        /// tag, refilters the list, then moves the arrow.
        /// </summary>
        void SelectGameTypeChange(LeftImg_Tag gk_tag)
        {
            m_dfsl_gs = gk_tag;

            RefreshSkinSv(gk_tag.m_gt);

            JianTouAct(gk_tag);
        }
        void RefreshSkinSv(int skintp)
        {
            // Every item is hidden first, so entries left over from a longer previous filter
            // disappear.
            for (int i = 0; i < GameCommon.Instance.Ls_AllShopSkin.Count; i++)
            {
                m_ls_skinitem[i].SetActive(false);

            }

            // Types 1 to 4 show only that game type's shop skins, packed from the top of the list.
            // Any other value, such as the first tag's 0, shows every skin whose game type the
            // player has.
            if (skintp >= 1 && skintp <= 4)
            {
                var ls = GameCommon.Instance.GetShopSkin_ByGameType(skintp);
                
                
                for (int i = 0; i < ls.Count; i++)
                {
                    // SetData rebinds the item, so after filtering an item's index no longer
                    // matches its skin's position in Ls_AllShopSkin.
                    m_ls_skinitem[i].SetData(ls[i]);
                    m_ls_skinitem[i].SetActive(true);
                }
            }
            else//所有
            {
                for (int i = 0; i < GameCommon.Instance.Ls_AllShopSkin.Count; i++)
                {
                    var type = GameCommon.Instance.Ls_AllShopSkin[i].m_Skin_Row.gametype;
                    m_ls_skinitem[i].SetData(GameCommon.Instance.Ls_AllShopSkin[i]);
                    if (SyncData.Instance.HasGameType(type))
                    {
                        m_ls_skinitem[i].SetActive(true);
                    }
                    else
                    {
                        m_ls_skinitem[i].SetActive(false);
                    }
                }
            }

            // The selection is cleared after every refilter, because the item that was selected
            // may now show a different skin or be hidden.
            SelectSkinAct(null);

        }



        public override void OnOpenUI()
        {
            base.OnOpenUI();

            // Restores the last tag on reopen and redraws the list, so ownership changes made
            // while the window was closed appear.
            SelectGameTypeChange(m_dfsl_gs);

            m_GameSkin_TagGroup.SetDefault(m_dfsl_gs);
            // The gold bar is shown on open and hidden again in OnCloseUI.
            TInstance<HotFixCommon>.Instance.ShowGoldBar();

            Play_Fanshu_Sound();
        }
        public override void OnCloseUI()
        {
            base.OnCloseUI();

            TInstance<HotFixCommon>.Instance.HideGoldBar();

        }
    }
}
