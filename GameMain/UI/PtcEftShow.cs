/*
 * Shows a looping effect and records, in PlayTime, the Time.time at which the current play began.
 */
using UnityEngine;

namespace GameMain.UI
{
    /// <summary>
    /// 循环粒子特效：PlayEft 显示并从头播放。
    /// </summary>
    public class PtcEftShow : MonoBehaviour
    {
        /// <summary>
        /// 本次播放开始的时刻。
        /// </summary>
        public float PlayTime;

        public void PlayEft()
        {
            gameObject.SetActive(true);
            PlayTime = Time.time;
        }
    }
}
