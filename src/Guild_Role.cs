/*
 * Wraps a guide panel that holds a role figure and a dialogue Text. The constructor hides both the
 * panel and the figure, and SetAppear toggles only the panel, so the figure stays hidden until a
 * caller activates the public m_go_role itself.
 */
using GameMain;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix
{
    /// <summary>
    /// 引导角色与对话框：传入 go_role_duihua，子节点 go_role（角色）、text_duihua [Text]（对话）。
    /// </summary>
    public class Guild_Role
    {
        private GameObject m_go;
        public GameObject m_go_role;
        private Text m_text_duihua;

        public Guild_Role(GameObject go)
        {
            m_go = go;
            m_go_role = go.FindChild("go_role");
            m_text_duihua = go.GetComponentInChildren<Text>("text_duihua");
            m_go_role.SetActive(false);
            m_go.SetActive(false);
        }

        /// <summary>
        /// 显示或隐藏对话框。
        /// </summary>
        public void SetAppear(bool bappear)
        {
            m_go.SetActive(bappear);
        }

        public void ChangeText(string str)
        {
            m_text_duihua.text = str;
        }
    }
}
