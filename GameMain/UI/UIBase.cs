/*
 * Base window that holds the GameObject and name passed to OnInitUI; derived windows call the base
 * first, so UIGo is set before they search it.
 */
using UnityEngine;

namespace GameMain.UI
{
    /// <summary>
    /// 窗口基类：持有窗口的 GameObject 与名字。GameMain 的窗口与热更层的 UIWindowBase 都由它派生。
    /// </summary>
    public class UIBase
    {
        public GameObject UIGo { get; protected set; }

        public string UIName { get; protected set; }

        public virtual void OnInitUI(GameObject go, uint id, string UIName)
        {
            UIGo = go;
            this.UIName = UIName;
        }

        public bool GetActive()
        {
            return UIGo != null && UIGo.activeSelf;
        }

        public virtual void SetActive(bool bact)
        {
            // Needs OnInitUI to have run first, because UIGo is null before then.
            UIGo.SetActive(bact);
        }

        public virtual void OnDestoryUI()
        {
        }
    }
}
