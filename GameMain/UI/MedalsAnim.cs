/*
 * Drives the rank medal's Spine SkeletonGraphic on track 0: each call replaces whatever plays
 * there, with the idle animation looping and the others playing once.
 */
using Spine.Unity;
using UnityEngine;

namespace GameMain.UI
{
    /// <summary>
    /// 段位奖章的骨骼动画：待机（daiji）、收起（shouqi）、弹出（tanchu）。
    /// </summary>
    public class MedalsAnim : MonoBehaviour
    {
        private SkeletonGraphic m_SklAnim;

        public SkeletonGraphic SklAnim
        {
            get
            {
                // Found or added on first use, and cached afterwards.
                if (m_SklAnim == null)
                {
                    m_SklAnim = gameObject.GetOrAddComponent<SkeletonGraphic>();
                }
                return m_SklAnim;
            }
        }

        public void DaijiAnim()
        {
            SklAnim.AnimationState.SetAnimation(0, "daiji", true);
        }

        public void ShouqiAnim()
        {
            SklAnim.AnimationState.SetAnimation(0, "shouqi", false);
        }

        /// <summary>
        /// 弹出动画停在第一帧，等 TanchuAnim_Continue。
        /// </summary>
        public void TanchuAnim_Prepare()
        {
            SklAnim.AnimationState.SetAnimation(0, "tanchu", false).TimeScale = 0;
        }

        public void TanchuAnim_Continue()
        {
            // Acts on whatever entry track 0 holds now, so it resumes the paused pop-up only if
            // nothing has replaced it since TanchuAnim_Prepare.
            SklAnim.AnimationState.GetCurrent(0).TimeScale = 1;
        }
    }
}
