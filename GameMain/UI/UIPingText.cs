/*
 * Writes a ping to the Text on the same object; e.g. 35 becomes 35ms.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameMain.UI
{
    /// <summary>
    /// 网络延迟文本：“&lt;n&gt;ms”。
    /// </summary>
    public class UIPingText : MonoBehaviour
    {
        public void SetPing(uint ping)
        {
            GetComponent<Text>().text = ping + "ms";
        }
    }
}
