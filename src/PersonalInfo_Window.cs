/*
 * Displays the player's profile card (name, ID, head image and rank) and keeps it current while
 * the window instance exists. OnInitUI finds the widgets under go_group, wires the change-name and
 * change-head buttons to open those windows with the UI type one past this window's own, and
 * subscribes to the user-data and rank value-change events held in SyncData. Every event and every
 * OnOpenUI funnels into RefreshData, which re-reads SyncData. OnDestoryUI removes the same two
 * handlers, so the subscriptions last from init to destroy, not from open to close.
 */
using UnityEngine;
using UnityEngine.UI;
using GameMain;
using GameFramework;
using GameMain.Msg;
namespace HotFix
{
    public class PersonalInfo_Window : UIWindowBase
    {
        GameMain.UI.UIHead m_uihead;
        GameMain.UI.UIRank m_ui_rank;
        GameObject m_go_group;
        Text m_text_name;
        Text m_text_id;
        Button m_bt_changename;
        Button m_bt_changehead;
        Button m_bt_cha;

        public override void OnInitUI(GameObject go, uint id, GameMain.UI.UIType uitp, string UIName)
        {
            base.OnInitUI(go, id, uitp, UIName);

            m_go_group = UIGo.FindChild("go_group");
            var head = m_go_group.FindChild("go_head");
            m_uihead = new GameMain.UI.UIHead(head);

            var rank = m_go_group.FindChild("go_rank");
            m_ui_rank = new GameMain.UI.UIRank(rank);
            m_text_name = m_go_group.GetComponentInChildren<Text>("text_name");
            m_text_id = m_go_group.GetComponentInChildren<Text>("text_id");
            m_bt_changename = m_go_group.GetComponentInChildren<Button>("bt_changename");
            m_bt_changename.onClick.AddListener(() =>
            {
                PlayAniu1_1_Sound();
                UIManager.Instance.OpenUIWindow<ChangeName_Window>(UI_Type+1, null);

            });
            m_bt_changehead = m_go_group.GetComponentInChildren<Button>("bt_changehead");
            m_bt_changehead.onClick.AddListener(() =>
            {
                PlayAniu1_1_Sound();
                UIManager.Instance.OpenUIWindow<ChangeHead_Window>(UI_Type + 1, null);
                DebugHandler.Log("changehead");

                
            });
            m_bt_cha= m_go_group.GetComponentInChildren<Button>("bt_cha");
            m_bt_cha.onClick.AddListener(() =>
            {
                PlayAniu1_1_Sound();
                Close();

            });


            // The head is set once here at init; RefreshData sets it again on every open and data
            // change.
            TInstance<HotFixCommon>.Instance.SetUserHead(m_uihead);
            SyncData.Instance.m_VUserData_Msg.Evt_ValueChange += M_VUserData_Msg_Evt_ValueChange;
            SyncData.Instance.m_IRank.Evt_ValueChange += M_IRank_Evt_ValueChange;
        }
        /// <summary>
        /// This must remove exactly the handlers added in OnInitUI. SyncData is a shared instance,
        /// so handlers left attached would keep calling RefreshData after this window is destroyed.
        /// </summary>
        public void RemoveEvent()
        {
            SyncData.Instance.m_VUserData_Msg.Evt_ValueChange -= M_VUserData_Msg_Evt_ValueChange;
            SyncData.Instance.m_IRank.Evt_ValueChange -= M_IRank_Evt_ValueChange;

        }
        public override void OnDestoryUI()
        {
            base.OnDestoryUI();
            RemoveEvent();
        }
        /// <summary>
        /// Both handlers ignore the value they receive and rebuild the whole card from SyncData, so
        /// a name change also redraws the rank, and a rank change also redraws the name.
        /// </summary>
        private void M_IRank_Evt_ValueChange(int obj)
        {
            RefreshData();
        }

        private void M_VUserData_Msg_Evt_ValueChange(UserData_Msg obj)
        {
          RefreshData();
        }

        public void RefreshData()
        {
            m_text_name.text = SyncData.Instance.m_VUserData_Msg.Value.Name;
            // The ID is shown with a prefix. For example, Id 1024 is displayed as ID:1024.
            m_text_id.text = "ID:" + SyncData.Instance.m_VUserData_Msg.Value.Id;

            TInstance<HotFixCommon>.Instance.SetUserHead(m_uihead);
            // The current rank value goes to GetRankRowByStar, and the table row it returns is
            // what the rank widget draws.
            var row = GameMain.GameCommon.Instance.GetRankRowByStar(SyncData.Instance.m_IRank.Value);
            m_ui_rank.SetData(row);
        }

        public override void OnOpenUI()
        {
            base.OnOpenUI();

            // Refreshing on open makes the card match current SyncData even when no change event
            // fired since the last refresh.
            RefreshData();
            Play_Charu_Sound();
        }

        public override void OnCloseUI()
        {
            base.OnCloseUI();



        }


     
    }
}
