/*
 * Drives a full-screen fade value: one coroutine raises Alpha from 0 to 1 over duration seconds,
 * calls the callback at full cover, then lowers Alpha back to 0 over the same time; drawing with
 * FadeColor and Alpha is up to whatever reads these fields.
 */
using System;
using System.Collections;
using UnityEngine;

namespace GameMain.CamEffect
{
    /// <summary>
    /// 相机淡入淡出：在 duration 内淡到颜色，回调，再同样时长淡回。
    /// </summary>
    public class Cam_Fade : MonoBehaviour
    {
        public Color FadeColor;

        /// <summary>
        /// 当前遮挡程度，0 透明，1 全部是 FadeColor。
        /// </summary>
        public float Alpha;

        public void Play_CamEft(Color color, float duration, Action<Cam_Fade> callback, object userData)
        {
            FadeColor = color;
            StartCoroutine(Fade(duration, callback));
        }

        private IEnumerator Fade(float duration, Action<Cam_Fade> callback)
        {
            // Time.deltaTime is read each frame, so with duration 1 and 0.25 s frames Alpha goes
            // 0, 0.25, 0.5, 0.75; a zero duration skips both loops.
            for (float t = 0; t < duration; t += Time.deltaTime)
            {
                Alpha = t / duration;
                yield return null;
            }
            Alpha = 1;
            if (callback != null)
            {
                callback(this);
            }
            for (float t = duration; t > 0; t -= Time.deltaTime)
            {
                Alpha = t / duration;
                yield return null;
            }
            Alpha = 0;
        }
    }
}
