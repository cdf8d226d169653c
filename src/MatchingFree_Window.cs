/*
 * Quick-match window that declares fields for the selected game type, skin and match type plus
 * book references. Its init, open and close methods only call the base class, and its update does
 * nothing.
 */
using DG.Tweening;
using GameFramework;
using GameMain;
using GameMain.Msg;
using GameMain.Table;
using GameMain.UI;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix
{
    /// <summary>
    /// 快速匹配
    /// </summary>
    public class MatchingFree_Window : UIWindowBase
    {
        public int m_Select_GameType;
        public int m_Select_Skin;
        public int m_Select_MatchingType;

        GameObject m_Go_Book;
        MegaBookBuilder m_Bb_Book;
        SelectMode_Group m_SelectMode_Group;

        public override void OnInitUI(GameObject go, uint id, UIType uitp, string UIName)
        {
            base.OnInitUI(go, id, uitp, UIName);
        }
        public override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {

        }
        public override void OnOpenUI()
        {
            base.OnOpenUI();
        }
        public override void OnCloseUI()
        {
            base.OnCloseUI();
        }
    }
}
