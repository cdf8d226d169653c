/*
 * Adds a price line to the text confirm window and keeps its confirm and cancel behavior. OnInitUI
 * runs the base setup first, then finds the price icon and amount under the same img_ban node.
 * RequstBuy only changes what is shown; any charge happens in whatever m_Act_Confirm does.
 */
using GameMain;
using GameMain.UI;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix
{
    /// <summary>
    /// 二次确认（购买）：显示 RequstBuy 的价格与货币图标，确认与取消同文本确认窗口。
    /// </summary>
    public class SecondaryConfirm_Buy_Window : SecondaryConfirm_Text_Window
    {
        private Image m_img_price;
        private Text m_text_price;

        public override void OnInitUI(GameObject go, uint id, UIType uitp, string UIName)
        {
            base.OnInitUI(go, id, uitp, UIName);
            GameObject go_ban = UIGo.FindChild("img_ban");
            m_img_price = go_ban.GetComponentInChildren<Image>("img_price");
            m_text_price = go_ban.GetComponentInChildren<Text>("text_price");
        }

        /// <summary>
        /// 价格类型 1 金币，2 钻石。
        /// </summary>
        public void RequstBuy(int priceType, int price)
        {
            m_img_price.sprite = GameCommon.Instance.GetSpriteByPriceType(priceType);
            m_text_price.text = price.ToString();
        }
    }
}
