// Replacement for the game's skin table: the skins of each game type.
using System.Collections.Generic;

namespace GameMain.Table
{
    public class Skin_Row : RowBase
    {
        /// <summary>皮肤名</summary>
        public string text;
        /// <summary>图标 sprite id</summary>
        public int picid;
        /// <summary>展示动画（SkeletonDataAsset）资源 id</summary>
        public int[] anim_id;
        /// <summary>所属游戏类型</summary>
        public int gametype;
    }

    public class Skin_Table : TableBase<Skin_Row>
    {
        /// <summary>
        /// 某游戏类型的全部皮肤，表中第一行为该类型的默认皮肤。
        /// </summary>
        public List<Skin_Row> GetRowByGameType(int gametype)
        {
            return m_Ls_Row.FindAll(row => row.gametype == gametype);
        }
    }
}
