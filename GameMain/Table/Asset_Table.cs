// Replacement for the game's asset table: asset id → path under the resources root.
namespace GameMain.Table
{
    public class Asset_Row : RowBase
    {
        public string path;
    }

    public class Asset_Table : TableBase<Asset_Row>
    {
    }
}
