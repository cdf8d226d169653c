/*
 * Lets the player choose between game types 1 and 2 and passes the choice to a callback. OnInitUI
 * builds exactly two toggle items from grid/Item1 and grid/Item2 and selects the first.
 * SetSelectAct stores the callback that confirm invokes with the selected type, before the window
 * closes.
 */
using UnityEngine;
using UnityEngine.UI;
using GameMain;
using GameMain.UI;
using GameFramework;
namespace HotFix
{
    public class ChangeGameType_Window : UIWindowBase
    {
        public override void OnInitUI(GameObject go, uint id, UIType uitp, string UIName)
        {
            base.OnInitUI(go, id, uitp, UIName);
            m_gttg = new GameTypeTogGroup();
            m_bt_confirm = this.GetGameObjectCom<Button>("bt_duihao");

            // The children are found by name. If grid/Item1 or grid/Item2 is missing, Find returns
            // null and the .gameObject access throws.
            for (int i = 1; i <= 2; i++)
            {
                GameTypeTogItem gmt = new GameTypeTogItem(UIGo.transform.Find("grid/Item" + i).gameObject);
                this.m_gttg.AddTogItem(gmt);
            }
            // Index 0 is Item1, so game type 1 is selected when nothing else is picked.
            m_gttg.SetDefault(0);

            m_bt_confirm.onClick.AddListener(() =>
            {
                int gtype = m_gttg.GetSelectGameType();
                // Uses whatever callback the most recent SetSelectAct call stored.
                m_SelectAct.InvokeGracefully(gtype);
                this.Close();
            });
        }
        private GameTypeTogGroup m_gttg;
        private Button m_bt_confirm;
        private GameFrameworkAction<int> m_SelectAct;
        public void SetSelectAct(GameFrameworkAction<int> selectact)
        {
            m_SelectAct = selectact;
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

        public class GameTypeTogGroup : IToggleGroup
        {
            public int GetSelectGameType()
            {
                // The type comes from the object name: "Item1" contains "1" and gives 1, while
                // "Item2" gives 2.
                if (GetSelectTog().Go.name.Contains("1"))
                    return 1;
                else
                    return 2;
            }
        }

        public class GameTypeTogItem : IToggleItem
        {
            private Image m_img_select;
            /// <summary>
            /// Clicking the icon selects this item within the group.
            /// </summary>
            private Button m_bt_select;

            public GameTypeTogItem(GameObject go) : base(go)
            {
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
                // The check mark follows the selection flag whenever the item is hidden or shown.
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
