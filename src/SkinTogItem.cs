/*
 * Skin tile built from a GameObject and a Skin_Row. The constructor looks up the child images and
 * button, sets the icon from the row's picid, and wires the button so clicks do nothing while the
 * tile is locked; otherwise it reports the skin id and selects the tile through its group.
 * SetBLock switches the locked look. Being added or removed plays a scale-in or scale-out, Show
 * enlarges the tile and Hide returns it to normal size.
 */
using System;
using UnityEngine;
using GameFramework;
using UnityEngine.UI;
using GameMain.Table;
using GameMain;
using UnityEngine.Events;
using DG.Tweening;

namespace HotFix
{
    /// <summary>
    /// 皮肤状态 3种
    /// 锁住的状态(还不能选择的状态),花的条件足够时，就是可以选择的状态
    /// 可选择状态，已经解锁得到
    /// 选中的状态
    /// 一定要是逻辑和表现分开，操作根节点的显示隐藏
    /// </summary>
    public class SkinTogItem : IToggleItem
    {
        public Image m_img_jiaodai;
        public Image m_img_icon;
        public Image m_img_select;
        public Button m_bt_bk;
        public Skin_Row m_skin_row;
        public GameObject m_go;
        /// <summary>
        /// Starts true in the constructor, so SetBLock(false) must be called before clicks have any
        /// effect.
        /// </summary>
        public bool m_BLock;
        /// <summary>
        /// Scale (1, 0, 1) has zero height; it serves as the collapsed size that tiles grow from
        /// when added and shrink to when removed.
        /// </summary>
        private Vector3 V3_Ed = new Vector3(1f, 0f, 1f);
        private Vector3 V3_St = new Vector3(1.2f, 1f, 1f);
        private Vector3 V3_Select = new Vector3(1.25f, 1.25f, 1f);

        public SkinTogItem(GameObject go, Skin_Row skin_row, Action<int> slect_act) : base(go)
        {
            m_BLock = true;
            m_go = go;
            m_skin_row = skin_row;
            m_img_icon = go.transform.Find("img_icon").GetComponent<Image>();
            m_img_jiaodai = go.transform.Find("img_jiaodai").GetComponent<Image>();
            m_img_select = go.transform.Find("img_duihao").GetComponent<Image>();
            m_img_icon.sprite = GameCommon.Instance.GetSprite(skin_row.picid);
            m_img_icon.SetNativeSize();
            m_img_select.gameObject.SetActive(false);
            m_bt_bk = go.transform.Find("bt_bk").GetComponent<Button>();
            // Existing listeners are cleared first, so only this handler is left on the button.
            m_bt_bk.onClick.RemoveAllListeners();
            m_bt_bk.onClick.AddListener(() => {
                if(m_BLock)
                {
                    return;
                }
                // The callback gets the skin id before selection runs, so it fires before any Show
                // or Hide.
                slect_act?.Invoke(m_skin_row.id);
                ClickSelect();
            });
        }
        public void SetBLock(bool b_lock)
        {
            m_BLock = b_lock;
            // Locked shows a grey icon with img_jiaodai visible; unlocked shows a white icon with
            // img_jiaodai hidden.
            if(m_BLock)
            {
                m_img_icon.color = Color.gray;
                m_img_jiaodai.gameObject.SetActive(true);
            }
            else
            {
                m_img_icon.color = Color.white;
                m_img_jiaodai.gameObject.SetActive(false);
            }
        }


        public override void BeRemoved()
        {
            // The group link is cleared first, so clicks during the exit animation no longer
            // select anything.
            base.BeRemoved();
            // The scale tween toward V3_Ed and the deactivation are queued in one sequence, so the
            // tile stays visible until the shrink ends.
            DOTween.Sequence().Append(HotFixCommon.
               Instance.Scale1Act(m_go, V3_Ed, HotFixCommon.TUI_OPEN3).
               SetEase(Ease.InCubic)).AppendCallback(() => {
                   m_go.SetActive(false);
               });
        }

        public override void BeAdded(IToggleGroup togg)
        {
            base.BeAdded(togg);
            m_go.SetActive(true);
            // The scale is reset to the collapsed size before the tween, so a tile deactivated by
            // BeRemoved reappears and grows from zero height.
            m_go.transform.localScale = V3_Ed;
            HotFixCommon.Instance.Scale1Act(m_go, Vector3.one, HotFixCommon.TUI_OPEN3).SetEase(Ease.OutCubic);
        }

        public override void Hide()
        {
            base.Hide();
            m_img_select.SetActive(BSelect);
            TInstance<HotFixCommon>.Instance.JianTou_DisAppear(m_img_select);
            // Scaling back to one undoes the enlargement from Show.
            m_go.transform.DOScale(Vector3.one, HotFixCommon.TUI_OPEN2);
        }

        private bool IsPlaying()
        {
            if (DOTween.TweensByTarget(m_go) == null)
            {
                return true;
            }
            return false;
        }
        public override void Show()
        {
            base.Show();
            m_img_select.SetActive(BSelect);
            TInstance<HotFixCommon>.Instance.JianTou_Appear(m_img_select);
            // The enlargement target is V3_Select, 1.25 on x and y.
            HotFixCommon.Instance.Scale2Act(m_go, V3_Select, HotFixCommon.TUI_OPEN3, HotFixCommon.V3_SCALE2, HotFixCommon.TUI_OPEN4);
        }
        private void ClickSelect()
        {
            // Goes through the base Select_Click, so nothing happens unless the tile is bound to a
            // group.
            Select_Click();
        }


    }
}
