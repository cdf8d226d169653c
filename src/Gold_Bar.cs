/*
 * Keeps two UI Text fields showing the gold and diamond counts from the shared SyncData bag value,
 * refreshing them on construction and whenever the bag's change event fires.
 */
using GameMain.Msg;
using UnityEngine.UI;

namespace HotFix
{
    public class Gold_Bar
    {
        Text m_text_gold;
        Text m_text_diamond; 

        public Gold_Bar(Text text_gold, Text text_diamond  )
        {
            m_text_gold = text_gold;
            m_text_diamond = text_diamond;
            TInstance<SyncData>.Instance.m_VBag_Msg.Evt_ValueChange += M_VBag_Msg_Evt_ValueChange;

            RefreshData();
        }

        public void RemoveEvent() {
            // The event holds a reference to this handler, so this must be called when the texts
            // go away; otherwise later bag changes keep writing to them.
            TInstance<SyncData>.Instance.m_VBag_Msg.Evt_ValueChange -= M_VBag_Msg_Evt_ValueChange;
        }

        /// <summary>
        /// The message passed in is ignored, and RefreshData reads the current value again from
        /// SyncData.
        /// </summary>
        private void M_VBag_Msg_Evt_ValueChange(Bag_Msg obj)
        {
            RefreshData();
        }

        public void RefreshData() {
            m_text_gold.text = TInstance<SyncData>.Instance.m_VBag_Msg.Value.Gold.ToString();
            m_text_diamond.text = TInstance<SyncData>.Instance.m_VBag_Msg.Value.Diamond.ToString();
        }
    }
}
