/*
 * One reward slot: the constructor caches the icon, count and name children once, and SetData
 * fills them from a Prop_TbInfo, taking the sprite from the row's picid. The root and its
 * CanvasGroup are public for callers to use directly.
 */
using GameMain;
using GameMain.Table;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix
{
    /// <summary>
    /// 一个奖励道具格子：根节点带 CanvasGroup，子节点 img_icon [Image]、text_nub [Text]、text_name [Text]。
    /// </summary>
    public class PropItem
    {
        public GameObject m_go;
        public CanvasGroup m_canvas_group;
        private Image m_img_icon;
        private Text m_text_nub;
        private Text m_text_name;

        public PropItem(GameObject go)
        {
            m_go = go;
            m_canvas_group = go.GetComponent<CanvasGroup>();
            m_img_icon = go.GetComponentInChildren<Image>("img_icon");
            m_text_nub = go.GetComponentInChildren<Text>("text_nub");
            m_text_name = go.GetComponentInChildren<Text>("text_name");
        }

        public void SetData(Prop_TbInfo info)
        {
            m_img_icon.sprite = GameCommon.Instance.GetSprite(info.m_Prop_Row.picid);
            m_text_name.text = info.m_Prop_Row.text;
            // The count gets an "x" prefix, so a count of 5 shows as "x5".
            m_text_nub.text = "x" + info.m_nub;
        }
    }
}
