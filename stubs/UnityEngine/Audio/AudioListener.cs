// Stand-in for UnityEngine.AudioListener: the global volume, kept.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        private static float s_Volume = 1f;
        public static float volume { get { return s_Volume; } set { s_Volume = value; } }
    }
}
