using System.Collections.Generic;
using GameFramework;
using UnityEngine;

namespace GameMain
{
    /// <summary>
    /// 声音：背景音乐通道与音效播放，都遵守 SettingComponent 的开关。声音挂在第一次使用时创建的 “SoundManager” 上。
    /// </summary>
    public class SoundManagerComponent : Singleton<SoundManagerComponent>
    {
        private GameObject m_Go;
        private SoundChannel m_SoundChannel_BK;
        private SoundEftCache m_SoundEft_Cache;

        public SoundChannel SoundChannel_BK
        {
            get { Create(); return m_SoundChannel_BK; }
        }

        public SoundEftCache SoundEft_Cache
        {
            get { Create(); return m_SoundEft_Cache; }
        }

        private void Create()
        {
            if (m_Go == null)
            {
                m_Go = new GameObject("SoundManager");
                m_SoundChannel_BK = new SoundChannel(m_Go.AddComponent<AudioSource>());
                m_SoundEft_Cache = new SoundEftCache(m_Go.AddComponent<AudioSource>());
            }
        }

        public static AudioClip LoadClip(int soundId)
        {
            return ResourcesManagerComponent.Instance.ResourcesManagerMoudle.LoadAssetById<AudioClip>(soundId);
        }
    }

    /// <summary>
    /// 背景音乐通道。
    /// </summary>
    public class SoundChannel
    {
        private readonly AudioSource m_Source;
        private bool m_BStop;

        public SoundChannel(AudioSource source)
        {
            m_Source = source;
        }

        public float Pitch
        {
            get { return m_Source.pitch; }
            set { m_Source.pitch = value; }
        }

        /// <summary>
        /// 为 true 时停止播放，且 Play 不再播放。
        /// </summary>
        public bool BStop
        {
            get { return m_BStop; }
            set
            {
                m_BStop = value;
                if (value)
                {
                    Stop();
                }
            }
        }

        public void Play(int soundId, bool loop)
        {
            if (m_BStop || SettingComponent.Instance.SettingData.m_BStop_BkMusic)
            {
                Stop();
                return;
            }
            DebugHandler.Log("Play BkMusic " + soundId);
            m_Source.clip = SoundManagerComponent.LoadClip(soundId);
            m_Source.loop = loop;
            m_Source.Play();
        }

        public void Stop()
        {
            m_Source.Stop();
        }
    }

    /// <summary>
    /// 音效：按 id 缓存声音片段，一次性播放。
    /// </summary>
    public class SoundEftCache
    {
        private readonly AudioSource m_Source;
        private readonly Dictionary<int, AudioClip> m_Dict_Clip = new Dictionary<int, AudioClip>();

        public SoundEftCache(AudioSource source)
        {
            m_Source = source;
        }

        public void PlayOneShot(int soundId)
        {
            if (SettingComponent.Instance.SettingData.m_BStop_SoundEft)
            {
                return;
            }
            AudioClip clip;
            if (!m_Dict_Clip.TryGetValue(soundId, out clip))
            {
                clip = SoundManagerComponent.LoadClip(soundId);
                m_Dict_Clip[soundId] = clip;
            }
            DebugHandler.Log("Play SoundEft " + soundId);
            m_Source.PlayOneShot(clip);
        }
    }
}
