/*
 * Lets the player pick a skin for a given game type and reports the chosen skin id to a
 * caller-supplied callback. SetGameType must be called for each use. It clears the grid, creates
 * one toggle item per skin row of that type from the template, selects the first, and rewires
 * confirm. On confirm the selected skin id is passed to the callback if there is a selection, and
 * the window then closes either way.
 */
using UnityEngine;
using UnityEngine.UI;
using GameMain;
using GameMain.UI;
using GameMain.Table;
using System.Collections.Generic;
using GameFramework;

namespace HotFix
{
    public class ChangeGameSkin_Window : UIWindowBase
    {
        public override void OnInitUI(GameObject go, uint id, UIType uitp, string UIName)
        {
            base.OnInitUI(go, id, uitp, UIName);
            m_bt_confirm = this.GetGameObjectCom<Button>("bt_duihao");
            m_go_grid = UIGo.transform.Find("grid").gameObject;
            m_go_skin = m_go_grid.transform.Find("skinitem").gameObject;
        }
        /// <summary>
        /// Recreated on every SetGameType call, so each selection state covers only the items built
        /// in that call.
        /// </summary>
        private SkinTogGroup m_stg;
        private Button m_bt_confirm;
        private GameObject m_go_skin;
        private GameObject m_go_grid;
        private GameFrameworkAction<int> m_SelectAct;
        public void SetGameType(int gt, GameFrameworkAction<int> selectact)
        {
            // Without this, each SetGameType call would add one more confirm listener, and one
            // click would fire every stored callback.
            m_bt_confirm.onClick.RemoveAllListeners();

            // Removes the items built by an earlier call before new copies are made from the
            // template.
            m_go_grid.DestoryActiveChild();
            m_stg = new SkinTogGroup();
            List<Skin_Row> Ls_skin = TInstance<GameCommon>.Instance.Skin_Table.GetRowByGameType(gt);

            for (int i = 0; i < Ls_skin.Count; i++)
            {
                GameObject go_item = GameObjectUtility.CreateGameObject(m_go_skin, m_go_grid);
                go_item.SetActive(true);
                SkinTogItem item = new SkinTogItem(go_item, Ls_skin[i]);
                m_stg.AddTogItem(item);
            }
            // The first skin is chosen by default; with no skins for this type the group has
            // nothing to select, and confirm only closes.
            m_stg.SetDefault(0);
            m_SelectAct = selectact;
            m_bt_confirm.onClick.AddListener(() =>
            {
                // Skips the callback when nothing is selected, as when the game type has no skins.
                if (m_stg.GetSelectTog() != null)
                {
                    int skinid = m_stg.GetSelectSkinId();
                    m_SelectAct.InvokeGracefully(skinid);
                }
                this.Close();
            });
        }

        public override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
        }

        public override void OnOpenUI()
        {
            base.OnOpenUI();
        }

        public override void OnCloseUI()
        {
            base.OnCloseUI();
        }


        public class SkinTogGroup : IToggleGroup
        {
            public int GetSelectSkinId()
            {
                // The cast assumes every item in the group is a SkinTogItem, which SetGameType
                // ensures by adding only those.
                return (GetSelectTog() as SkinTogItem).m_skin_row.id;
            }
        }

        /// <summary>
        /// One skin entry. Its icon button toggles selection, and its check mark is shown only
        /// while it is selected, refreshed in both Hide and Show.
        /// </summary>
        public class SkinTogItem : IToggleItem
        {
            private Image m_img_select;
            private Button m_bt_select;
            public Skin_Row m_skin_row;

            public SkinTogItem(GameObject go, Skin_Row skin_row) : base(go)
            {
                this.m_skin_row = skin_row;

                this.m_img_select = go.transform.Find("img_duihao").GetComponent<Image>();
                this.m_bt_select = go.transform.Find("img_icon").GetComponent<Button>();

                m_bt_select.onClick.AddListener(this.Select_Click);
            }

            public override void Select_Click()
            {
                base.Select_Click();
            }

            public override void Hide()
            {
                base.Hide();
                this.m_img_select.gameObject.SetActive(BSelect);
            }

            public override void Show()
            {
                base.Show();
                this.m_img_select.gameObject.SetActive(BSelect);
            }
        }
    }
}
