using GameMain;
using UnityEngine;

namespace HotFix
{
    /// <summary>
    /// 选择皮肤的组，这个可以通用
    /// </summary>
    public class SelectSkin_TogGroup : IToggleGroup
    {
    }
}
