/*
 * Effect components for the UI. UIEft_TV keeps a small state on its Image: an idle or closing
 * sprite, or a matching cycle through a sprite array that Update advances. UIEft_TVName writes a
 * name to its Text, and the other classes only carry data.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameMain.UI
{
    /// <summary>
    /// 选游戏视频的切换效果，Factor 为效果进度。
    /// </summary>
    public class UIEft_SelectGame : MonoBehaviour
    {
        public float Factor;
    }

    /// <summary>
    /// 叠加光效，Factor 为效果进度。
    /// </summary>
    public class UIEft_Addtive : MonoBehaviour
    {
        public float Factor;
    }

    /// <summary>
    /// 印章的裁切效果。
    /// </summary>
    public class UIEft_Cutoff : MonoBehaviour
    {
    }

    /// <summary>
    /// 电视头像：待机显示一张，匹配中轮换全部头像，结束时定格在对手头像上。
    /// </summary>
    public class UIEft_TV : MonoBehaviour
    {
        /// <summary>
        /// 匹配中每张头像停留的秒数。
        /// </summary>
        public float ChangeTime = 0.1f;

        public UIEft_TVName UIEft_TVName;

        private Sprite[] m_Sprites;
        private int m_Index;
        private float m_Time;

        public Image Image
        {
            // Looked up, or added, on each access.
            get { return gameObject.GetOrAddComponent<Image>(); }
        }

        public void Idle_St(Sprite sprite)
        {
            Close_St(sprite);
        }

        /// <summary>
        /// Restarts the cycle from the first sprite. A null array throws at sprites.Length; an
        /// empty one shows nothing, and Update stays idle.
        /// </summary>
        public void Matching_St(Sprite[] sprites)
        {
            m_Sprites = sprites;
            m_Index = 0;
            m_Time = 0;
            if (sprites.Length > 0)
            {
                Image.sprite = sprites[0];
            }
        }

        public void Close_St(Sprite sprite)
        {
            CloseTvChange();
            Image.sprite = sprite;
        }

        /// <summary>
        /// 停止轮换。
        /// </summary>
        public void CloseTvChange()
        {
            m_Sprites = null;
        }

        private void Update()
        {
            if (m_Sprites == null || m_Sprites.Length == 0)
            {
                return;
            }
            m_Time += Time.deltaTime;
            if (m_Time >= ChangeTime)
            {
                // Resetting to 0 drops the overshoot, so each sprite shows for at least
                // ChangeTime; e.g. with three sprites the index runs 0, 1, 2, 0.
                m_Time = 0;
                m_Index = (m_Index + 1) % m_Sprites.Length;
                Image.sprite = m_Sprites[m_Index];
            }
        }
    }

    /// <summary>
    /// 电视下方的名字：匹配结束时写上对手名字。
    /// </summary>
    public class UIEft_TVName : MonoBehaviour
    {
        public void SetFinish(string name)
        {
            // Needs a Text on the same GameObject.
            GetComponent<Text>().text = name;
        }
    }
}
