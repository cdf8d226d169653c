// Replacement for the game's table info classes: rows joined for display.
namespace GameMain.Table
{
    /// <summary>
    /// 道具行加数量。
    /// </summary>
    public class Prop_TbInfo
    {
        public Prop_Row m_Prop_Row;
        public int m_nub;
    }

    /// <summary>
    /// 商店皮肤：皮肤行、道具行、商店行。
    /// </summary>
    public class Skin_TbInfo
    {
        public Skin_Row m_Skin_Row;
        public Prop_Row m_Prop_Row;
        public PropShop_Row m_PropShop_Row;
    }
}
