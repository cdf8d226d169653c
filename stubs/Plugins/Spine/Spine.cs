// Replaces the Spine runtime (Spine, Spine.Unity): a small working replacement, written from its callers in src/.
// No skeleton is drawn: SkeletonGraphic keeps its data asset, colour and animation tracks, and the tracks' time advances.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine
{
    public class Animation
    {
        public string Name;
    }

    /// <summary>One playing animation of a track.</summary>
    public class TrackEntry
    {
        public int TrackIndex;
        public Animation Animation;
        public bool Loop;
        public float TrackTime;
        public float TimeScale = 1f;
    }

    /// <summary>
    /// 动画状态：每个轨道当前播放的动画。
    /// </summary>
    public class AnimationState
    {
        readonly List<TrackEntry> m_Tracks = new List<TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            while (m_Tracks.Count <= trackIndex) m_Tracks.Add(null);
            return m_Tracks[trackIndex] = new TrackEntry
            {
                TrackIndex = trackIndex,
                Animation = new Animation { Name = animationName },
                Loop = loop
            };
        }

        /// <summary>The track's entry, or null if nothing plays on it.</summary>
        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < m_Tracks.Count ? m_Tracks[trackIndex] : null;
        }

        public void Update(float delta)
        {
            foreach (TrackEntry t in m_Tracks)
                if (t != null) t.TrackTime += delta * t.TimeScale;
        }
    }
}

namespace Spine.Unity
{
    /// <summary>Spine data asset; the resources loader hands out a blank one named after the asset.</summary>
    public class SkeletonDataAsset : UnityEngine.Object
    {
    }

    /// <summary>
    /// UI 骨骼动画：保留数据资源、颜色与动画轨道。
    /// </summary>
    public class SkeletonGraphic : MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        Spine.AnimationState m_State;

        public Spine.AnimationState AnimationState => m_State ??= new Spine.AnimationState();

        /// <summary>Builds the skeleton anew from skeletonDataAsset; overwrite = true also when it already exists (tracks cleared).</summary>
        public void Initialize(bool overwrite)
        {
            if (overwrite || m_State == null) m_State = new Spine.AnimationState();
        }

        public void Update()
        {
            AnimationState.Update(Time.deltaTime);
        }
    }
}
