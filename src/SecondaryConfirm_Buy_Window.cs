using System;
using GameMain;
using GameMain.UI;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix
{
    /// <summary>
    /// 二次确认（购买）：显示 RequstBuy 的价格与货币图标，确认调用 m_Act_Confirm 后关闭，取消直接关闭。
    /// </summary>
    public class SecondaryConfirm_Buy_Window : UIWindowBase
    {
        public Action m_Act_Confirm;
        private Image m_img_price;
        private Text m_text_price;

        public override void OnInitUI(GameObject go, uint id, UIType uitp, string UIName)
        {
            base.OnInitUI(go, id, uitp, UIName);
            GameObject go_ban = UIGo.FindChild("img_ban");
            m_img_price = go_ban.GetComponentInChildren<Image>("img_price");
            m_text_price = go_ban.GetComponentInChildren<Text>("text_price");
            go_ban.GetComponentInChildren<Button>("bt_confirm").onClick.AddListener(() =>
            {
                PlayAniu1_2_Sound();
                m_Act_Confirm.InvokeGracefully();
                Close();
            });
            go_ban.GetComponentInChildren<Button>("bt_cancel").onClick.AddListener(() =>
            {
                PlayAniu1_1_Sound();
                Close();
            });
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
