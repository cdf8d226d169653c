/*
 * Toggle item that shows its child check image "img_duihao" only while selected. The image is
 * found and hidden at construction, and each Show or Hide updates the flag through the base class
 * before playing the HotFixCommon appear or disappear effect and setting the image's visibility.
 */
using UnityEngine;
using GameMain;
using UnityEngine.UI;

namespace HotFix
{
    public class SelectMode_TogItem : IToggleItem
    {
        private Image m_img_select;
        public SelectMode_TogItem(GameObject go) : base(go)
        {
            m_img_select = go.transform.Find("img_duihao").GetComponent<Image>();
            m_img_select.gameObject.SetActive(false);
        }

        public override void Hide()
        {
            // The base call comes first so BSelect already holds its new value when SetActive
            // reads it below.
            base.Hide();
             TInstance<HotFixCommon>.Instance.JianTou_DisAppear(m_img_select);
            m_img_select.gameObject.SetActive(BSelect);
        }

        public override void Show()
        {
            base.Show();
            TInstance<HotFixCommon>.Instance.JianTou_Appear(m_img_select);
            m_img_select.gameObject.SetActive(BSelect);
        }
    }
}
