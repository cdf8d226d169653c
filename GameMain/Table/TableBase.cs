// Replacement for the game's table base: a table is a JSON array of rows (Assets/Tables/<TableClassName>.json).
using System.Collections.Generic;
using System.Text.Json;

namespace GameMain.Table
{
    /// <summary>
    /// 表格行基类：每行有一个 id。
    /// </summary>
    public class RowBase
    {
        public int id;
    }

    /// <summary>
    /// 表格基类：从 JSON 文本读入。
    /// </summary>
    public abstract class TableBase
    {
        protected static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true };

        public abstract void Load(string json);
    }

    /// <summary>
    /// 行按 id 索引的表格。
    /// </summary>
    public class TableBase<TRow> : TableBase where TRow : RowBase
    {
        protected List<TRow> m_Ls_Row = new List<TRow>();

        protected Dictionary<int, TRow> m_Dict_Row = new Dictionary<int, TRow>();

        /// <summary>
        /// 所有行，按文件中的顺序。
        /// </summary>
        public List<TRow> Ls_Row
        {
            get { return m_Ls_Row; }
        }

        public override void Load(string json)
        {
            m_Ls_Row = JsonSerializer.Deserialize<List<TRow>>(json, s_Options);
            m_Dict_Row.Clear();
            foreach (TRow row in m_Ls_Row)
            {
                m_Dict_Row[row.id] = row;
            }
            OnLoad();
        }

        /// <summary>
        /// 读入后整理派生的列表。
        /// </summary>
        protected virtual void OnLoad()
        {
        }

        /// <summary>
        /// 按 id 取行，没有时返回 null。
        /// </summary>
        public TRow GetRowById(int id)
        {
            TRow row;
            m_Dict_Row.TryGetValue(id, out row);
            return row;
        }
    }
}
