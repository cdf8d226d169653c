// Replacement for the game's UI table: window class name → asset id of its layout.
using System.Collections.Generic;

namespace GameMain.Table
{
    public class UI_Row : RowBase
    {
        /// <summary>窗口类名</summary>
        public string uitype;
        /// <summary>资源表 id</summary>
        public int assetid;
    }

    public class UI_Table : TableBase<UI_Row>
    {
        private Dictionary<string, UI_Row> m_Dict_UIType = new Dictionary<string, UI_Row>();

        protected override void OnLoad()
        {
            m_Dict_UIType.Clear();
            m_Ls_Row.ForEach(row => m_Dict_UIType[row.uitype] = row);
        }

        /// <summary>
        /// 按窗口类名取行，没有时返回 null。
        /// </summary>
        public UI_Row GetRowByUIType(string uitype)
        {
            UI_Row row;
            m_Dict_UIType.TryGetValue(uitype, out row);
            return row;
        }
    }
}
