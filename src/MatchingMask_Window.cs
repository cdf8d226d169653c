/*
 * Fades the full-screen mask image img_mask. On open, alpha goes from 0 to 1 over TUI_OPEN. On
 * close, it waits TBOOK_OPEN plus TUI_CLOSE, then fades to 0 over TUI_CLOSE.
 */
using DG.Tweening;
using GameMain;
using GameMain.UI;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix
{
    public class MatchingMask_Window : UIWindowBase
    {
        Image m_img_bk;
        public override void OnInitUI(GameObject go, uint id, UIType uitp, string UIName)
        {
            base.OnInitUI(go, id, uitp, UIName);
            m_img_bk = GetGameObjectCom<Image>("img_mask");
        }

        public override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {

        }
        public override void OnOpenUI()
        {
            base.OnOpenUI();
            m_img_bk.color = new Color(1, 1, 1, 0);
            DOTween.ToAlpha(() => m_img_bk.color, c => m_img_bk.color = c, 1, HotFixCommon.TUI_OPEN);
        }
        public override void OnCloseUI()
        {
            var seq = DOTween.Sequence();
            var t = DOTween.ToAlpha(() => m_img_bk.color, c => m_img_bk.color = c, 0, HotFixCommon.TUI_CLOSE);
            seq.Append(t);
            // PrependInterval puts the wait before the fade, and base.OnCloseUI runs only after
            // the fade has ended.
            seq.PrependInterval(HotFixCommon.TBOOK_OPEN + HotFixCommon.TUI_CLOSE);
            seq.AppendCallback(() =>
            {
                base.OnCloseUI();
            });
        }
    }
}
