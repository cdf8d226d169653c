/*
 * Network-lost notice: fills its description and close-button label with fixed English text, and
 * on a click of bt_close asks UIManagerComponent to close the Alert_Net_Window.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameMain.UI
{
    /// <summary>
    /// 断网提示：一段文字与关闭按钮。
    /// </summary>
    public class Alert_Net_Window : UIBase
    {
        public override void OnInitUI(GameObject go, uint id, string UIName)
        {
            base.OnInitUI(go, id, UIName);
            go.GetComponentInChildren<Text>("text_des").text = "Network lost";
            go.GetComponentInChildren<Text>("bt_close/text_close").text = "OK";
            go.GetComponentInChildren<Button>("bt_close").onClick.AddListener(() =>
            {
                UIManagerComponent.Instance.CloseUIWindow<Alert_Net_Window>();
            });
        }
    }
}
