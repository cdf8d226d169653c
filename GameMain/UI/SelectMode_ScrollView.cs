/*
 * Builds the game-mode list by cloning a template cell once per data item under the Content child,
 * and keeps the clones for index lookup; only the count of datas is used, not its items. The
 * template itself is never destroyed or listed, so it stays as Content's first child for later
 * rebuilds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GameMain.UI
{
    /// <summary>
    /// 游戏模式列表：UpdateData 为每条数据从模板（Content 下第一个子节点）克隆一个格子（名为模板名 + 序号），UpdateSelection 记下选中的格子。
    /// </summary>
    public class SelectMode_ScrollView : MonoBehaviour
    {
        private GameObject m_Template;
        private readonly List<SelectMode_Cell> m_Ls_Cell = new List<SelectMode_Cell>();

        public int SelectIndex;

        public void UpdateData(List<object> datas)
        {
            Transform content = transform.Find("Content");
            if (m_Template == null)
            {
                m_Template = content.GetChild(0).gameObject;
            }
            // Old cells are removed before new ones are made; Destroy takes effect at the end of
            // the frame, so they still exist until then.
            m_Ls_Cell.ForEach(cell => Destroy(cell.gameObject));
            m_Ls_Cell.Clear();
            for (int i = 0; i < datas.Count; i++)
            {
                SelectMode_Cell cell = GameObjectUtility.CreateGameObject(m_Template, content.gameObject).AddComponent<SelectMode_Cell>();
                // E.g. a template named Cell and i 2 give Cell2.
                cell.name = m_Template.name + i;
                // Activated explicitly, since a clone copies the template's active state.
                cell.gameObject.SetActive(true);
                cell.Init(i);
                m_Ls_Cell.Add(cell);
            }
        }

        public SelectMode_Cell Get_Cell(int index)
        {
            // Throws ArgumentOutOfRangeException for an index outside the count of the last
            // UpdateData.
            return m_Ls_Cell[index];
        }

        public void UpdateSelection(int index)
        {
            SelectIndex = index;
        }
    }

    /// <summary>
    /// 列表的一个格子。
    /// </summary>
    public class SelectMode_Cell : MonoBehaviour
    {
        public int GameType;
        public int DataIndex;
        public Image Img_Icon;
        public Image Img_Name;
        public Image Img_JiaoDai;
        public Button Bt_Bk;

        public void Init(int dataIndex)
        {
            DataIndex = dataIndex;
            Img_Icon = gameObject.GetComponentInChildren<Image>("img_icon");
            Img_Name = gameObject.GetComponentInChildren<Image>("img_name");
            Img_JiaoDai = gameObject.GetComponentInChildren<Image>("img_jiaodai");
            Bt_Bk = gameObject.GetComponentInChildren<Button>("bt_bk");
        }
    }
}
