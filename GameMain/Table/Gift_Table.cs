// Replacement for the game's gift table: reward = "propId,count|propId,count".
namespace GameMain.Table
{
    public class Gift_Row : RowBase
    {
        public string reward;
    }

    public class Gift_Table : TableBase<Gift_Row>
    {
    }
}
