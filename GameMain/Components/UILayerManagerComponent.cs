/*
 * Parents window GameObjects under per-UIType layer objects below a shared UIRoot, creating the
 * root and each layer when first needed. It also sets each window's Canvas sortingOrder from the
 * UIType's numeric value.
 */
using GameFramework;
using GameMain.UI;
using UnityEngine;
using UnityEngine.UI;

namespace GameMain
{
    /// <summary>
    /// 界面分层：窗口挂到 “UIRoot/&lt;层名&gt;” 下，画布的 sortingOrder 取 UIType 的数值。
    /// </summary>
    public class UILayerManagerComponent : Singleton<UILayerManagerComponent>
    {
        private GameObject m_UIRoot;

        /// <summary>
        /// 所有窗口的根，带 CanvasScaler；第一次使用时创建。
        /// </summary>
        public GameObject UIRoot
        {
            get
            {
                // Unity's null check also catches a destroyed root, so a new root with a new
                // CanvasScaler is built.
                if (m_UIRoot == null)
                {
                    m_UIRoot = new GameObject("UIRoot");
                    m_UIRoot.AddComponent<CanvasScaler>();
                }
                return m_UIRoot;
            }
        }

        public void SetLayer(UIType uitype, GameObject go)
        {
            string layer = uitype.ToString();
            Transform tf_layer = UIRoot.transform.Find(layer);
            if (tf_layer == null)
            {
                // Layer objects are named by UIType.ToString(), the same name Find looks up.
                tf_layer = new GameObject(layer).transform;
                tf_layer.SetParent(UIRoot.transform, false);
            }
            // worldPositionStays false keeps the window's local position, rotation and scale under
            // the layer.
            go.transform.SetParent(tf_layer, false);
            Canvas canvas = go.GetComponent<Canvas>();
            if (canvas != null)
            {
                canvas.sortingOrder = (int)uitype;
            }
        }
    }
}
