/*
 * Small view helpers bound to a GameObject at construction. UIHead sets head icon and border
 * sprites through GameCommon by Head table id, and UIRank writes a rank's name and the colour
 * GameCommon gives for it.
 */
using GameMain.Table;
using UnityEngine;
using UnityEngine.UI;

namespace GameMain.UI
{
    /// <summary>
    /// 头像：img_icon 头像图，img_border 头像框（都是 Head 表的 id）。
    /// </summary>
    public class UIHead
    {
        private readonly Image m_img_icon;
        private readonly Image m_img_border;

        public UIHead(GameObject go)
        {
            // Both paths must exist under go; a missing one throws here.
            m_img_icon = go.GetComponentInChildren<Image>("img_icon");
            m_img_border = go.GetComponentInChildren<Image>("img_border");
        }

        public void SetHeadIcon(int headid)
        {
            m_img_icon.sprite = GameCommon.Instance.GetHeadSprite(headid);
        }

        public void SetBorder(int headid)
        {
            m_img_border.sprite = GameCommon.Instance.GetHeadSprite(headid);
        }

        /// <summary>
        /// 头像行设头像图，头像框行设头像框。
        /// </summary>
        public void SetByHeadRow(Head_Row row)
        {
            // Only headtype 1 counts as an icon, and any other value sets the border. The row's
            // own id is what is passed to GetHeadSprite.
            if (row.headtype == 1)
            {
                SetHeadIcon(row.id);
            }
            else
            {
                SetBorder(row.id);
            }
        }
    }

    /// <summary>
    /// 段位：text_rank 段位名（段位颜色）。
    /// </summary>
    public class UIRank
    {
        private readonly Text m_text_rank;

        public UIRank(GameObject go)
        {
            m_text_rank = go.GetComponentInChildren<Text>("text_rank");
        }

        public void SetData(Rank_Row row)
        {
            m_text_rank.text = row.text;
            m_text_rank.color = GameCommon.Instance.GetColorByRank(row);
        }
    }
}
