// Replacement for the game's head table: head icons (headtype 1) and borders (headtype 2).
using System.Collections.Generic;

namespace GameMain.Table
{
    public class Head_Row : RowBase
    {
        /// <summary>1 头像，2 头像框</summary>
        public int headtype;
        public int picid;
    }

    public class Head_Table : TableBase<Head_Row>
    {
        public List<Head_Row> Ls_Head_Icon = new List<Head_Row>();

        public List<Head_Row> Ls_Head_Border = new List<Head_Row>();

        protected override void OnLoad()
        {
            Ls_Head_Icon = m_Ls_Row.FindAll(row => row.headtype == 1);
            Ls_Head_Border = m_Ls_Row.FindAll(row => row.headtype == 2);
        }
    }
}
