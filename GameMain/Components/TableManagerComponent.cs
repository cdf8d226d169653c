// Replacement for the game's table component: holds the TableManager with every table of Assets/Tables.
using System;
using System.IO;
using GameFramework;
using GameMain.Table;

namespace GameMain
{
    /// <summary>
    /// 表格管理组件：第一次取 TableManager 时读入全部表格。
    /// </summary>
    public class TableManagerComponent : Singleton<TableManagerComponent>
    {
        private TableManager m_TableManager;

        public TableManager TableManager
        {
            get
            {
                if (m_TableManager == null)
                {
                    Load();
                }
                return m_TableManager;
            }
        }

        /// <summary>
        /// （重新）读入 Assets/Tables 下的全部表格。
        /// </summary>
        public void Load()
        {
            TableManager tm = new TableManager();
            tm.Load(Path.Combine(AppContext.BaseDirectory, "Assets", "Tables"));
            m_TableManager = tm;
        }
    }
}
