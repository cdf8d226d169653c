/*
 * Positions a one-shot effect, shows it and destroys it after LifeTime seconds.
 */
using UnityEngine;

namespace GameMain
{
    /// <summary>
    /// 一次性粒子特效：模板留在界面里（Go），克隆出来的在 PlayEft 后播放约 1 秒并自行销毁。
    /// </summary>
    public class PtcEftShow_AutoDel : MonoBehaviour
    {
        /// <summary>
        /// 播放时长（秒），之后销毁。
        /// </summary>
        public float LifeTime = 1f;

        /// <summary>
        /// 特效本身（克隆用的模板）。
        /// </summary>
        public GameObject Go
        {
            get { return gameObject; }
        }

        public void PlayEft(Vector3 localPosition)
        {
            transform.localPosition = localPosition;
            gameObject.SetActive(true);
            // Destroys the whole object, so PlayEft belongs on a clone; called on the Go template
            // it would remove the template itself.
            Destroy(gameObject, LifeTime);
        }
    }
}
