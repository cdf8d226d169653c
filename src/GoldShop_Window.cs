/*
 * Runs a two-tab shop that sells gold and diamonds from the shop table. Each table row is cloned
 * from a hidden template into either the gold or the diamond scroll list. Tab clicks, left/right
 * swipes, StartGoldShop and StartDiamondShop all go through SelectGoldTypeChange. That method sets
 * the title animator, shows the matching list and tweens the arrow beside the tab. Clicking an
 * item either asks for confirmation or sends a purchase request straight away. The Buy_Gold_Leq
 * response handler then opens a reward popup, animates the gold bar and updates the synced bag
 * values.
 */
using System.Collections.Generic;
using DG.Tweening;
using DW.UI;
using GameFramework;
using GameMain;
using GameMain.Async;
using GameMain.Msg;
using GameMain.Net;
using GameMain.Table;
using GameMain.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace HotFix
{
    public class GoldShop_Window : UIWindowBase
    {
        /// <summary>
        /// Root panel; every other child lookup in OnInitUI starts from it.
        /// </summary>
        private GameObject m_go_ban;
        public Button m_bt_cha;
        /// <summary>
        /// Owns both tabs; swipes step through it, and StartGoldShop/StartDiamondShop fetch tabs
        /// from it by index.
        /// </summary>
        PropShop_Window.LeftImg_TagGroup m_Goldshop_TagGroup;
        /// <summary>
        /// Currently selected tab; SelectGoldTypeChange overwrites it, and the Start methods pass
        /// it to SetDefault.
        /// </summary>
        PropShop_Window.LeftImg_Tag m_dfsl_gs;

        private GameObject m_go_left_content;
        private Image m_img_jiantou;
        private GameObject m_go_gold_content;
        private GameObject m_go_golditem;
        private GameObject m_go_svgold;

        private GameObject m_go_svdiamond;
        private GameObject m_go_diamond_content;
        private GameObject m_go_diamonditem;
        protected Sliding_UI m_Sliding_Xuanze;
        private Animator m_Animator_Title;
        /// <summary>
        /// Tab indices passed to SetData; they also match the order tabs are added, so GetToggle(0)
        /// is gold and GetToggle(1) is diamond.
        /// </summary>
        private const int IGold_Tag = 0;
        private const int IDiamond_Tag = 1;
        public override void OnInitUI(GameObject go, uint id, UIType uitp, string UIName)
        {
            base.OnInitUI(go, id, uitp, UIName);
            // 获取物体
            m_go_ban = FindGameObject("img_ban");
            // 获取关闭按钮
            m_bt_cha = m_go_ban.GetComponentInChildren<Button>("bt_cha");
            // 绑定按钮
            m_bt_cha.onClick.AddListener(() =>
            {
                PlayAniu1_2_Sound();
                Close();
            });
            m_Sliding_Xuanze = m_go_ban.GetComponentInChildren<Sliding_UI>("xuanze_go/img_xuanze");

            // 获每个Tag容器
            m_go_left_content = m_go_ban.FindChild("xuanze_go/img_xuanze/taggroup_right");
            m_img_jiantou = m_go_left_content.GetComponentInChildren<Image>("img_jiantou");
            // The swipe callback is assigned before m_Goldshop_TagGroup is created, which works
            // because the lambda only reads the field when a swipe actually fires.
            m_Sliding_Xuanze.m_Sliding_Act = (e_Sliding_Type) =>
            {
                if (e_Sliding_Type == Sliding_UI.E_Sliding_Type.左)
                {
                    m_Goldshop_TagGroup.SetBackSelect();
                    SelectGoldTypeChange(m_Goldshop_TagGroup.GetSelectTog() as PropShop_Window.LeftImg_Tag);
                }

                if (e_Sliding_Type == Sliding_UI.E_Sliding_Type.右)
                {
                    m_Goldshop_TagGroup.SetNextSelect();
                    SelectGoldTypeChange(m_Goldshop_TagGroup.GetSelectTog() as PropShop_Window.LeftImg_Tag);
                }
            };

            m_Goldshop_TagGroup = new PropShop_Window.LeftImg_TagGroup();

            // 获每个Tag 游
            GameObject go_Tag = m_go_left_content.FindChild("item");
            // The gold tab is added first and kept as the initial selection, so the arrow is
            // positioned against it right away.
            m_dfsl_gs = AddXuanZeGroup(go_Tag, IGold_Tag);
            JianTouAct(m_dfsl_gs); // 三角形坐标

            go_Tag = m_go_left_content.FindChild("item2");
            AddXuanZeGroup(go_Tag, IDiamond_Tag);

            // 金币容器
            m_go_svgold = m_go_ban.FindChild("go_svgold");
            m_go_gold_content = m_go_svgold.FindChild("sv_gold/Viewport/Content");
            // The template stays inactive; each clone is activated in the Gold_Item constructor.
            m_go_golditem = m_go_gold_content.FindChild("item");
            // 隐藏掉,以免看到
            m_go_golditem.gameObject.SetActive(false);

            // 砖石容器
            m_go_svdiamond = m_go_ban.FindChild("go_svdiamond");
            m_go_diamond_content = m_go_svdiamond.FindChild("sv_diamond/Viewport/Content");
            m_go_diamonditem = m_go_diamond_content.FindChild("item");
            // 隐藏掉,以免看到
            m_go_diamonditem.gameObject.SetActive(false);

            m_Animator_Title = m_go_ban.GetComponentInChildren<Animator>("img_title");
            // 获取 配置,绑定数据
            GameCommon.Instance.GoldShop_Table.Ls_Gold_Row.List_ForEach(gsr =>
            {
                var tog = new Gold_Item(m_go_golditem.CreateGameObject(m_go_gold_content), gsr);
                tog.Click_Act = BuyGold_Item_Click;
            });

            GameCommon.Instance.GoldShop_Table.Ls_Diamond_Row.List_ForEach(gsr =>
            {
                var tog = new Gold_Item(m_go_diamonditem.CreateGameObject(m_go_diamond_content), gsr);
                tog.Click_Act = BuyGold_Item_Click;
            });


            AddTcpEvent(NetMsgEnum.Buy_Gold_Leq, (ma, obj) =>
            {
                var data = ma.Deserialize<Buy_Gold_Res>();
                // A negative result code is only reported through the alert text and stops here,
                // so no popup is shown and no local values change.
                if (data.MResult < 0)
                {
                    HotFixCommon.Instance.AlertTextCode(11, data.MResult);
                    return;
                }
                AlertGetProp_Window aPw = UIManager.Instance.OpenInstanceUIWindow<AlertGetProp_Window>(UIType.AlertGetProp_Window);
                GoldShop_Row goldShop_Row = GameCommon.Instance.GoldShop_Table.GetRowById(data.MGoldshopId);
                List<Prop_TbInfo> list_Item = new List<Prop_TbInfo>();
                Prop_TbInfo pti = new Prop_TbInfo();
                pti.m_nub = goldShop_Row.quantity;
                list_Item.Add(pti);
                // Rows with goldtype 2 grant diamonds; for example, with 100 diamonds and quantity
                // 50 the bar animates from 100 to 150, and this branch does not write Diamond
                // itself.
                if (goldShop_Row.goldtype == 2)
                {
                    pti.m_Prop_Row = GameCommon.Instance.Prop_Table.GetRowById((int)PropType.Diamond);

                    // 钻石  tag=1
                    GoldBar_Window gold = HotFixCommon.Instance.ShowGoldBar();
                    int gold_Old = SyncData.Instance.m_VBag_Msg.Value.Diamond;

                    int gold_New = SyncData.Instance.m_VBag_Msg.Value.Diamond + goldShop_Row.quantity;
                    Singleton<WorkScheduler>.Instance.StartCoroutine(gold.Diamond_Action(gold_Old, gold_New));
                }
                else
                {
                    pti.m_Prop_Row = GameCommon.Instance.Prop_Table.GetRowById((int)PropType.Gold);
                    // Other rows grant gold: the local diamond balance first drops by the row
                    // price, then gold animates from its current value to current plus quantity,
                    // e.g. 1000 to 1500 for quantity 500.
                    SyncData.Instance.m_VBag_Msg.Value.Diamond = SyncData.Instance.m_VBag_Msg.Value.Diamond - goldShop_Row.price;

                    // 金币  tag=0
                    GoldBar_Window gold = HotFixCommon.Instance.ShowGoldBar();
                    int gold_Old = SyncData.Instance.m_VBag_Msg.Value.Gold;

                    int gold_New = SyncData.Instance.m_VBag_Msg.Value.Gold + goldShop_Row.quantity;
                    Singleton<WorkScheduler>.Instance.StartCoroutine(gold.Gold_Action(gold_Old, gold_New));
                }
                aPw.SetGetPropItem(list_Item, 23);

                // Fired after the local edits so listeners see the updated bag values.
                SyncData.Instance.m_VBag_Msg.ValueChangeAct();
            });

            // Runs after all tabs, lists and handlers exist.
            m_Goldshop_TagGroup.SetDefault(0);
        }

        // 购买金币道具
        private void BuyGold_Item_Click(Gold_Item gold_Item)
        {
            DebugHandler.Log(gold_Item.m_GoldShop_Row.id);

            // Only goldtype 1 checks the diamond balance and asks for confirmation; a balance
            // equal to the price passes, e.g. price 30 with 30 diamonds.
            if (gold_Item.m_GoldShop_Row.goldtype == 1)
            {
                if (SyncData.Instance.m_VBag_Msg.Value.Diamond >= gold_Item.m_GoldShop_Row.price)
                {
                    SecondaryConfirm_Buy_Window sw = UIManager.Instance.OpenInstanceUIWindow<SecondaryConfirm_Buy_Window>(UI_Type + 5);
                    // The request is sent only when the confirmation window calls this action.
                    sw.m_Act_Confirm = () =>
                    {
                        // 发送兑换元宝请求
                        SendBuyGoldMsg(gold_Item.m_GoldShop_Row);
                    };
                    sw.RequstBuy(2, gold_Item.m_GoldShop_Row.price);

                    DebugHandler.Log("购买");
                }
                else
                {
                    HotFixCommon.Instance.AlertText(22);
                    return;
                }
            }
            else
            {
                // 发送兑换元宝请求
                SendBuyGoldMsg(gold_Item.m_GoldShop_Row);
            }
        }

        // 发送兑换元宝请求
        private void SendBuyGoldMsg(GoldShop_Row goldShop_Row)
        {
            // Only the row id is sent; the reply handler looks the row up again by MGoldshopId.
            Buy_Gold_Req msg = new Buy_Gold_Req();
            msg.MGoldshopId = goldShop_Row.id;
            NetWorkManagerComponent.Instance.TcpNetWorkManager.SendLockMsg(MsgBase.CreateMsgBase(NetMsgEnum.Buy_Gold_Req, msg));
        }

        /// <summary>
        /// Tweens the arrow past the tab by 10 units and then back onto it. For example, arrow at 0
        /// and tab at -100 goes to -110 then -100; arrow at 0 and tab at 50 goes to 60 then 50.
        /// </summary>
        private void JianTouAct(PropShop_Window.LeftImg_Tag gk_tag)
        {
            var overshoot_y = gk_tag.Go.transform.localPosition.y + 10.0f;

            if (gk_tag.Go.transform.localPosition.y < m_img_jiantou.transform.localPosition.y)
            {
                overshoot_y = gk_tag.Go.transform.localPosition.y - 10.0f;
            }

            var target_y = gk_tag.Go.transform.localPosition.y;
            // An exact match means the arrow is already in place, so no sequence is started.
            if (m_img_jiantou.transform.localPosition.y == target_y)
            {
                return;
            }

            Sequence seq = DOTween.Sequence();

            seq.Append(m_img_jiantou.transform.DOLocalMoveY(overshoot_y, HotFixCommon.TUI_OPEN2));

            seq.Append(m_img_jiantou.transform.DOLocalMoveY(target_y, HotFixCommon.TUI_OPEN3));
        }

        /// <summary>
        /// Wraps a tab object, tags it with its index, routes its click to SelectGoldTypeChange and
        /// registers it with the group.
        /// </summary>
        private PropShop_Window.LeftImg_Tag AddXuanZeGroup(GameObject go_Tag, int index)
        {
            // 获每个Tag 游
            PropShop_Window.LeftImg_Tag gk_tag = new PropShop_Window.LeftImg_Tag(go_Tag);
            gk_tag.SetData(index);
            // 绑定回调
            gk_tag.m_Act_Click = SelectGoldTypeChange;
            // 把按钮,添加到分页组中管理
            m_Goldshop_TagGroup.AddTogItem(gk_tag);
            return gk_tag;
        }

        /// <summary>
        /// Common entry for every tab change. The title bool "gold" is false only for the diamond
        /// tab, and RefreshSv shows the matching list.
        /// </summary>
        private void SelectGoldTypeChange(PropShop_Window.LeftImg_Tag gk_tag)
        {
            m_dfsl_gs = gk_tag;
            if (gk_tag.m_gt == IDiamond_Tag)
            {
                m_Animator_Title.SetBool("gold", false);
            }
            else
            {
                m_Animator_Title.SetBool("gold", true);
            }
            RefreshSv(gk_tag.m_gt);
            JianTouAct(gk_tag);
        }

        /// <summary>
        /// Selects the gold tab, then hands the recorded selection to the group as its default.
        /// </summary>
        public void StartGoldShop()
        {
            DebugHandler.Log("StartGoldShop1");
            SelectGoldTypeChange(m_Goldshop_TagGroup.GetToggle(0) as PropShop_Window.LeftImg_Tag);
            DebugHandler.Log("StartGoldShop2");
            // 设默认选择
            m_Goldshop_TagGroup.SetDefault(m_dfsl_gs);
            DebugHandler.Log("StartGoldShop3");
        }

        public void StartDiamondShop()
        {
            SelectGoldTypeChange(m_Goldshop_TagGroup.GetToggle(1) as PropShop_Window.LeftImg_Tag);
            // 设默认选择
            m_Goldshop_TagGroup.SetDefault(m_dfsl_gs);
        }

        /// <summary>
        /// Any value other than IGold_Tag shows the diamond list, so exactly one list is visible.
        /// </summary>
        public void RefreshSv(int gt)
        {
            if (gt == IGold_Tag)
            {
                m_go_svgold.SetActive(true);
                m_go_svdiamond.SetActive(false);
            }
            else
            {
                m_go_svgold.SetActive(false);
                m_go_svdiamond.SetActive(true);
            }
        }

        public override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            
        }

        public override void OnOpenUI()
        {
            base.OnOpenUI();
            Play_Charu_Sound();
            // The gold bar is shown for as long as the window is open; OnCloseUI hides it again.
            HotFixCommon.Instance.ShowGoldBar();
        }

        public override void OnCloseUI()
        {
            base.OnCloseUI();
            HotFixCommon.Instance.HideGoldBar();
        }

        /// <summary>
        /// One shop entry built on a cloned template. It shows the row's icon, its quantity on the
        /// upper label and its price on the buy button.
        /// </summary>
        public class Gold_Item : IToggleItem
        {
            public GoldShop_Row m_GoldShop_Row;
            private Image m_img_icon;
            public GameFrameworkAction<Gold_Item> Click_Act;
            private Text m_text_price_up;
            private Text m_text_price_down;

            private Button m_bt_buy;
            private Button m_bt_bk;

            public Gold_Item(GameObject go, GoldShop_Row hr) : base(go)
            {
                // Activated before the null check, so a clone is made visible even when the row is
                // missing and the exception is thrown.
                Go.SetActive(true);
                m_GoldShop_Row = hr;

                if (m_GoldShop_Row == null) throw new GameFrameworkException("Null GoldShop_Row");


                m_img_icon = Go.GetComponentInChildren<Image>("img_icon");
                m_text_price_up = Go.GetComponentInChildren<Text>("img_shuzikuang/text_price");
                m_bt_buy = Go.GetComponentInChildren<Button>("bt_buy");
                m_bt_bk = Go.GetComponentInChildren<Button>("bt_bk");

                m_text_price_down = m_bt_buy.gameObject.GetComponentInChildren<Text>("text_price");

                // The buy button and the background button both raise the same Click_Act. It is
                // read at click time, so assigning it after construction works.
                m_bt_buy.onClick.AddListener(() => { Click_Act.InvokeGracefully(this); });
                m_bt_bk.onClick.AddListener(() => { Click_Act.InvokeGracefully(this); });

                m_img_icon.sprite = GameCommon.Instance.GetSprite(m_GoldShop_Row.picid);
                m_text_price_up.text = m_GoldShop_Row.quantity.ToString();
                m_text_price_down.text = m_GoldShop_Row.price.ToString();
            }
        }
    }
}
