// Replacement for the game's prop table: gold, diamonds, skins, head icons and borders.
namespace GameMain.Table
{
    public class Prop_Row : RowBase
    {
        /// <summary>道具名</summary>
        public string text;
        /// <summary>图标 sprite id</summary>
        public int picid;
        /// <summary>0 货币，1 皮肤，2 头像，3 头像框</summary>
        public int prop_type;
        /// <summary>皮肤 → Skin_Row id，头像/头像框 → Head_Row id</summary>
        public int link;
    }

    public class Prop_Table : TableBase<Prop_Row>
    {
    }
}
