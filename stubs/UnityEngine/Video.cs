// Part of the plain Unity engine stand-in: UnityEngine.Video (a video player that keeps its settings).
namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip, Url }

    public class VideoPlayer : Behaviour
    {
        public RenderTexture targetTexture { get; set; }
        public VideoSource source { get; set; }
        public string url { get; set; }
    }
}
