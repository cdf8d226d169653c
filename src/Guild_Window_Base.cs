/*
 * Base window for guild screens: it passes initialization unchanged to UIWindowBase, adds an empty
 * overridable Guild_Act hook, and builds delayed callbacks with DOTween.
 */
using GameMain;
using GameMain.UI;
using UnityEngine;
using DG;
using GameFramework;
using DG.Tweening;

namespace HotFix
{
    public class Guild_Window_Base : UIWindowBase
    {
       
        protected int m_IGuid;
        public override void OnInitUI(GameObject go, uint id, UIType uitp, string UIName)
        {
            base.OnInitUI(go, id, uitp,UIName);
        }
        public virtual void Guild_Act() { }

        /// <summary>
        /// 实现延时，比较好用
        /// </summary>
        /// <param name="t"></param>
        /// <param name="act"></param>
        /// <returns></returns>
        public Sequence DelayAction(float t,TweenCallback act)
        {
            
           // The sequence starts on its own, so DelayAction(0.5f, cb) calls cb about half a second
           // later; killing the returned Sequence stops it before the callback runs.
           var  seq = DOTween.Sequence();
            seq.AppendInterval(t);
            seq.AppendCallback(act);
            return seq;
        }
    }
}
