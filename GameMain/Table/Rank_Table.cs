// Replacement for the game's rank table: one row per rank, from its first star count upwards.
namespace GameMain.Table
{
    public class Rank_Row : RowBase
    {
        /// <summary>段位名</summary>
        public string text;
        /// <summary>段位动画（SkeletonDataAsset）资源 id</summary>
        public int pic;
        /// <summary>星级显示：0 单星，4/-4 星加数字，其它五星</summary>
        public int medals;
        /// <summary>本段位起始星数</summary>
        public int star;
    }

    public class Rank_Table : TableBase<Rank_Row>
    {
    }
}
