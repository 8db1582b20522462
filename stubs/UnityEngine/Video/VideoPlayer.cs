// Stand-in for UnityEngine.Video.VideoPlayer: decodes nothing. Prepare raises prepareCompleted; Play
// prepares if needed, raises started and then advances time by each frame's unscaled time; at the
// clip's end it raises loopPointReached and stops. Playing with no clip raises
// errorReceived.
namespace UnityEngine.Video
{
    public class VideoPlayer : MonoBehaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        public event EventHandler prepareCompleted;
        public event EventHandler started;
        public event EventHandler loopPointReached;
        public event ErrorEventHandler errorReceived;

        [SerializeField] private VideoClip m_Clip;
        [SerializeField] private RenderTexture m_TargetTexture;
        public VideoClip clip { get { return m_Clip; } set { m_Clip = value; isPrepared = false; isPlaying = false; time = 0; } }
        public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        public double time { get; set; }

        public void Prepare()
        {
            if (clip == null) { if (errorReceived != null) errorReceived(this, "No video clip to play"); return; }
            isPrepared = true;
            // This stub raises prepareCompleted at once, while Unity prepares asynchronously and
            // raises it later.
            if (prepareCompleted != null) prepareCompleted(this);
        }

        public void Play()
        {
            if (!isPrepared) Prepare();
            if (!isPrepared) return;
            bool resuming = time > 0;
            isPlaying = true;
            if (!resuming && started != null) started(this);
        }

        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; time = 0; }

        private void Update()
        {
            if (!isPlaying || clip == null) return;
            time += Time.unscaledDeltaTime;
            if (time < clip.length) return;
            // This stub always stops at the clip's end, while a Unity player with isLooping set
            // plays from the start again.
            isPlaying = false;
            time = clip.length;
            if (loopPointReached != null) loopPointReached(this);
        }
    }
}
