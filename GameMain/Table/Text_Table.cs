// Replacement for the game's text table: text id → text.
namespace GameMain.Table
{
    public class Text_Row : RowBase
    {
        public string text;
    }

    public class Text_Table : TableBase<Text_Row>
    {
        /// <summary>
        /// 取文本，没有时返回空串。
        /// </summary>
        public string GetText(int id)
        {
            Text_Row row = GetRowById(id);
            return row == null ? string.Empty : row.text;
        }
    }
}
