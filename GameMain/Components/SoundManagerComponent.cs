/*
 * Plays background music and sound effects by asset id, and gates both on the mute flags in
 * SettingComponent. There is no audio output, so the channel only records its clip, loop flag and
 * playing state, and effects only write a log line.
 */
using System.Collections.Generic;
using GameFramework;
using UnityEngine;

namespace GameMain
{
    /// <summary>
    /// 声音：背景音乐通道与音效播放，都遵守 SettingComponent 的开关。没有声卡输出，通道记下正在播放的片段，每次播放写一行日志。
    /// </summary>
    public class SoundManagerComponent : Singleton<SoundManagerComponent>
    {
        public SoundChannel SoundChannel_BK { get; } = new SoundChannel();

        public SoundEftCache SoundEft_Cache { get; } = new SoundEftCache();

        public static AudioClip LoadClip(int soundId)
        {
            // Goes through the asset table: an unknown id yields null, and a missing file yields a
            // blank placeholder clip.
            return ResourcesManagerComponent.Instance.ResourcesManagerMoudle.LoadAssetById<AudioClip>(soundId);
        }
    }

    /// <summary>
    /// 背景音乐通道。
    /// </summary>
    public class SoundChannel
    {
        private bool m_BStop;

        public float Pitch = 1;

        public AudioClip Clip { get; private set; }

        public bool Loop { get; private set; }

        public bool IsPlaying { get; private set; }

        /// <summary>
        /// 为 true 时停止播放，且 Play 不再播放。
        /// </summary>
        public bool BStop
        {
            get { return m_BStop; }
            set
            {
                m_BStop = value;
                // Clearing the flag does not resume playback; a new Play call is needed.
                if (value)
                {
                    Stop();
                }
            }
        }

        public void Play(int soundId, bool loop)
        {
            // Play while muted stops whatever the channel was playing instead of just returning.
            if (m_BStop || SettingComponent.Instance.SettingData.m_BStop_BkMusic)
            {
                Stop();
                return;
            }
            DebugHandler.Log("Play BkMusic " + soundId);
            // Loaded again on every call, because music clips are not cached the way effects are.
            Clip = SoundManagerComponent.LoadClip(soundId);
            Loop = loop;
            IsPlaying = true;
        }

        public void Stop()
        {
            // Only the playing flag changes; Clip and Loop keep their last values.
            IsPlaying = false;
        }
    }

    /// <summary>
    /// 音效：按 id 缓存声音片段，一次性播放。
    /// </summary>
    public class SoundEftCache
    {
        private readonly Dictionary<int, AudioClip> m_Dict_Clip = new Dictionary<int, AudioClip>();

        public void PlayOneShot(int soundId)
        {
            // Checked before the cache, so muted effects are never loaded.
            if (SettingComponent.Instance.SettingData.m_BStop_SoundEft)
            {
                return;
            }
            if (!m_Dict_Clip.ContainsKey(soundId))
            {
                // A null result is cached too, so an id that failed to load is not retried.
                m_Dict_Clip[soundId] = SoundManagerComponent.LoadClip(soundId);
            }
            DebugHandler.Log("Play SoundEft " + soundId);
        }
    }
}
