// Replacement for the game's gold shop table: gold (goldtype 1, paid in diamonds) and diamonds (goldtype 2).
using System.Collections.Generic;

namespace GameMain.Table
{
    public class GoldShop_Row : RowBase
    {
        /// <summary>1 金币，2 钻石</summary>
        public int goldtype;
        public int price;
        public int quantity;
        public int picid;
    }

    public class GoldShop_Table : TableBase<GoldShop_Row>
    {
        public List<GoldShop_Row> Ls_Gold_Row = new List<GoldShop_Row>();

        public List<GoldShop_Row> Ls_Diamond_Row = new List<GoldShop_Row>();

        protected override void OnLoad()
        {
            Ls_Gold_Row = m_Ls_Row.FindAll(row => row.goldtype == 1);
            Ls_Diamond_Row = m_Ls_Row.FindAll(row => row.goldtype == 2);
        }
    }
}
