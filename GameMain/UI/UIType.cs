/*
 * Sorting layers for UI canvases. AlertGetProp_Window and AlertGetPop share 300, so they compare
 * equal and either name may print for that value.
 */
namespace GameMain.UI
{
    /// <summary>
    /// 界面层级：数值即画布的 sortingOrder，越大越靠上。窗口常以 “父窗口层级 + 1 / + 5” 打开子窗口。
    /// </summary>
    public enum UIType
    {
        GameHall = 100,
        Matching = 110,
        /// <summary>默认层（(UIType)200）</summary>
        UI = 200,
        UI_NormalWindow = 210,
        GoldBar = 250,
        AlertGetProp_Window = 300,
        AlertGetPop = 300,
        MainGuild = 350,
        Loading = 400,
        AlertText = 500,
        TopLayer = 600,
    }
}
