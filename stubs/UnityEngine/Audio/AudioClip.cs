// Stand-in for UnityEngine.AudioClip: a blank placeholder with a length in seconds (1 for a clip
// loaded from an audio file); holds no samples.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        [SerializeField] private float m_Length = 1f;
        public float length { get { return m_Length; } }
    }
}
