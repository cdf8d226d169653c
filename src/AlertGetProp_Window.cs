/*
 * Shows a popup listing the items the player has received, then reveals them one at a time before
 * letting the player close it. OnInitUI must run first: it caches the popup parts and hides the
 * item template. SetGetPropItem is the entry point. The message overload turns each Item_Msg into
 * a table row plus a count and passes the result to the list overload. That overload builds the
 * item views and starts StartShow on WorkScheduler, which fades the items in and only then shows
 * the confirm button that closes the window.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using GameMain;
using GameMain.UI;
using GameMain.Table;
using GameMain.Async;
using GameFramework;
using Google.Protobuf.Collections;
using Msg = GameMain.Msg;
using System.Collections;

namespace HotFix
{
    public class AlertGetProp_Window : UIWindowBase
    {
        public override void OnInitUI(GameObject go, uint id, UIType uitp, string UIName)
        {
            base.OnInitUI(go, id, uitp, UIName);
            m_go_prop = UIGo.FindChild("go_prop");
            m_go_content = m_go_prop.FindChild("go_content");
            m_go_item = m_go_content.FindChild("item");
            m_text_title = m_go_prop.GetComponentInChildren<Text>("text_title");
            m_bt_confirm = m_go_prop.GetComponentInChildren<Button>("bt_confirm");
            m_Animator = m_go_prop.GetComponent<Animator>();
            // The template stays inactive. StartShow switches on each created item by hand.
            m_go_item.SetActive(false);
            m_bt_confirm.onClick.AddListener(() => {
                PlayAniu1_2_Sound();
                this.Close();
            });
        }

        private GameObject m_go_prop;

        private GameObject m_go_content;
        private Button m_bt_confirm;
        private GameObject m_go_item;
        private Animator m_Animator;
        private Text m_text_title;

        private List<PropItem> m_Ls_PropItem = new List<PropItem>();

        public void SetGetPropItem(RepeatedField<Msg.Item_Msg> ListItems, int titleid)
        {
            List<Prop_TbInfo> lsprop = new List<Prop_TbInfo>();
            // Each message becomes a Prop_TbInfo that holds the Prop_Table row for item.Id and the
            // count item.Nub. The order of ListItems is kept.
            ListItems.Foreach((Msg.Item_Msg item) =>
            {
                Prop_TbInfo prop_ti = new Prop_TbInfo();
                prop_ti.m_Prop_Row = TInstance<GameCommon>.Instance.Prop_Table.GetRowById(item.Id);
                prop_ti.m_nub = item.Nub;
                lsprop.Add(prop_ti);
            });
            SetGetPropItem(lsprop, titleid);
        }

        public void SetGetPropItem(List<Prop_TbInfo> Ls_prop, int titleid)
        {
            // Clear only empties the current list object. The field is then replaced by the list
            // that CreatePropItem returns.
            m_Ls_PropItem.Clear();
            m_Ls_PropItem = TInstance<HotFixCommon>.Instance.CreatePropItem(Ls_prop, m_go_content, m_go_item);
            m_text_title.text = GetText(titleid);
            WorkScheduler.Instance.StartCoroutine(StartShow());
        }

        public IEnumerator StartShow()
        {
            // Every item starts fully transparent so that none show before its turn in the loop
            // below.
            m_Ls_PropItem.List_ForEach((pi) =>
            {
                pi.m_canvas_group.alpha = 0f;
            });
            // Confirm stays hidden until every item has appeared, so the popup cannot be closed
            // mid-reveal.
            m_bt_confirm.gameObject.SetActive(false);
            // Items appear 0.5 s apart with one sound each, and confirm follows 1 s after the
            // loop. For example, 3 items means confirm appears about 2.5 s after start (3 × 0.5 +
            // 1).
            for (int i = 0; i < m_Ls_PropItem.Count; i++)
            {
                PlaySoundEft(6315);
                m_Ls_PropItem[i].m_go.SetActive(true);
                TInstance<HotFixCommon>.Instance.Appear_PropItem_Action(m_Ls_PropItem[i]);
                yield return new WaitForSeconds(0.5f);
            }

            yield return new WaitForSeconds(1f);
            m_bt_confirm.gameObject.SetActive(true);
            // Confirm starts at 0.3 scale, and Scale2Act animates it toward full size.
            m_bt_confirm.gameObject.transform.localScale = new Vector3(0.3f, 0.3f, 1);
            TInstance<HotFixCommon>.Instance.Scale2Act(m_bt_confirm.gameObject, HotFixCommon.V3_SCALE2, HotFixCommon.TUI_OPEN3, Vector3.one, HotFixCommon.TUI_OPEN4);
            yield return null;
        }

        public override void OnOpenUI()
        {
            base.OnOpenUI();
        }

        public override void OnCloseUI()
        {
            base.OnCloseUI();
        }
    }
}
