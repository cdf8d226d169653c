// Replaces the UIEffect plug-in (Coffee.UIExtensions): a small working replacement, written from its callers in src/.
// Nothing is drawn; the effects keep their values, which src/ tweens itself.
using UnityEngine;

namespace Coffee.UIExtensions
{
    /// <summary>溶解效果；effectFactor 0 = 原样，1 = 完全溶解。</summary>
    public class UIDissolve : MonoBehaviour
    {
        public float effectFactor;
    }

    /// <summary>过渡效果；effectFactor 0 = 隐藏，1 = 完全显示。</summary>
    public class UITransitionEffect : MonoBehaviour
    {
        public float effectFactor = 1f;
    }

    /// <summary>双色渐变。</summary>
    public class UIGradient : MonoBehaviour
    {
        public Color color1 = Color.white;
        public Color color2 = Color.white;
    }
}
