namespace HotFix
{
    /// <summary>
    /// 测试界面：Procedure_Test 打开它。
    /// </summary>
    public class Test_Window : UIWindowBase
    {
    }
}
