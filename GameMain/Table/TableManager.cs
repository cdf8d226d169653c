// Replacement for the game's table manager: loads every table of Assets/Tables into Dict_Table.
using System.Collections.Generic;
using System.IO;

namespace GameMain.Table
{
    /// <summary>
    /// 表格管理：Dict_Table 以表格类名为键。
    /// </summary>
    public class TableManager
    {
        public Dictionary<string, object> Dict_Table = new Dictionary<string, object>();

        /// <summary>
        /// 读入目录下全部表格（文件名 = 表格类名.json）。
        /// </summary>
        public void Load(string dir)
        {
            TableBase[] tables =
            {
                new UI_Table(), new Text_Table(), new Asset_Table(), new Skin_Table(), new Prop_Table(),
                new Gift_Table(), new GoldShop_Table(), new PropShop_Table(), new Head_Table(), new Rank_Table(),
            };
            foreach (TableBase table in tables)
            {
                string name = table.GetType().Name;
                table.Load(File.ReadAllText(Path.Combine(dir, name + ".json")));
                Dict_Table[name] = table;
            }
        }
    }
}
