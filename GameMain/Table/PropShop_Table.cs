// Replacement for the game's prop shop table: goods sold for gold (pricetype 1) or diamonds (pricetype 2).
namespace GameMain.Table
{
    public class PropShop_Row : RowBase
    {
        public int price;
        /// <summary>1 金币，2 钻石</summary>
        public int pricetype;
        /// <summary>1 道具</summary>
        public int goodstype;
        /// <summary>→ Prop_Row id</summary>
        public int link;
    }

    public class PropShop_Table : TableBase<PropShop_Row>
    {
    }
}
