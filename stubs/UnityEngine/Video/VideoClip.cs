// Stand-in for UnityEngine.Video.VideoClip: a blank placeholder with a size and a length (a clip
// loaded from a video file is 1920x1080 and 0 seconds long: it ends as soon as it plays).
namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        [SerializeField] private uint m_Width = 1920;
        [SerializeField] private uint m_Height = 1080;
        [SerializeField] private double m_Length;
        public uint width { get { return m_Width; } }
        public uint height { get { return m_Height; } }
        public double length { get { return m_Length; } }
    }
}
