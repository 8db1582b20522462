using System;
using System.Collections;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Utilities;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Object = UnityEngine.Object;

/// <summary>
/// Plays a video from Resources into a temporary render texture and syncs subtitles and sounds to
/// its time.
/// </summary>
public class UIFullscreenVideoWindow : UIBaseWindow
{      
    public VideoPlayer videoPlayer;
    public RawImage videoDestImage;    
    public string videoFolderPath;
    public TMP_Text subtitleText;
    public TMP_Text subtitleStartText;
    public TMP_Text videoTimeText;
    private string subtitleStartKey;
    public SubtitleData[] subtitles;
    public SoundData[] sounds;

    public Button playButton;

    private bool isVideoClipReady;
    private Action _onVideoEnd;
    private Action<string> _onVideoError;

    private Coroutine _currSubtitlesRoutine;    
    private Coroutine _currSoundsRoutine;

    private Action _onPlayVideo;

    #region Overrided methods

    protected override void CreateWindow()
    {
        base.CreateWindow();
        // The play button resumes after a subtitle pause; it stays hidden until such a pause.
        playButton.onClick.AddListener(PlayVideo);
        playButton.gameObject.SetActive(false);
        videoPlayer.loopPointReached += VideoPlayEndHandler;
        videoPlayer.errorReceived += VideoErrorHandler;
    }

    /// <summary>
    /// Left empty so Escape cannot close the video; SkipVideo is the way out.
    /// </summary>
    public override void TryCloseWindowByEscapeButton()
    {
        // nothing
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        // Stops subtitle and sound coroutines with the window; their handles are not cleared here.
        StopAllCoroutines();
    }

#endregion

    #region Public methods

    public void PlayVideo()
    {
        if (isVideoClipReady)
        {
            playButton.gameObject.SetActive(false);
            videoPlayer.Play();
            // A null handle keeps a resume after a pause from starting a second routine.
            if (subtitles.Length > 0 && _currSubtitlesRoutine == null)
            {
                _currSubtitlesRoutine = StartCoroutine(ShowSubtitlesRoutine());
            }
            if (sounds.Length > 0 && _currSoundsRoutine == null)
            {
                _currSoundsRoutine = StartCoroutine(PlaySoundsRoutine());
            }

            // One-shot: completes the current subtitle typing on resume and is then cleared.
            if (_onPlayVideo != null)
            {
                _onPlayVideo();
                _onPlayVideo = null;
            }
        }
        
        AudioManager.Instance.PlayLocationMusic();
    }

    public void ChangeVideoClip(string videoObjectName, bool autoplay = true, Action finishCallback = null)
    {
        // Cleared first so PlayVideo does nothing while the clip is loading or if loading throws.
        isVideoClipReady = false;
        
        if (string.IsNullOrEmpty(videoObjectName) && ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.LogError("Not find video clip " + videoObjectName);
        }

        RenderTexture renderTexture = null;
        try {
            // Only the file name is used, so a path or extension in the data is stripped under
            // Video/.
            VideoClip videoClip = Resources.Load<VideoClip>("Video/" + System.IO.Path.GetFileNameWithoutExtension(videoObjectName));
            // The texture matches the clip size, e.g. 1920 by 1080, and is released when the video
            // ends or fails.
            renderTexture = RenderTexture.GetTemporary((int) videoClip.width, (int)videoClip.height);
            videoDestImage.texture = videoPlayer.targetTexture = renderTexture;            
            videoPlayer.clip = videoClip;
        } catch (Exception exception) {
            Debug.LogException(exception);
            // On a load failure the caller is still called back so the cutscene does not hang.
            finishCallback?.Invoke();
            CloseWindow();
            if (renderTexture != null) {
                RenderTexture.ReleaseTemporary(renderTexture);
            }
            return;
        }

        // Handlers are added with += and cleared once they fire; the end handler also clears the
        // error one, so both never release the texture.
        _onVideoError += (msg) => {
            finishCallback?.Invoke();
            CloseWindow();
            videoPlayer.clip = null;
            if (renderTexture != null)
            {
                RenderTexture.ReleaseTemporary(renderTexture);
            }
        };
        
        _onVideoEnd += () =>
        {
            finishCallback?.Invoke();
            CloseWindow();
            videoPlayer.clip = null;
            if (renderTexture != null)
            {
                RenderTexture.ReleaseTemporary(renderTexture);
            }
        };

        isVideoClipReady = true;
        if (autoplay)
        {
            PlayVideo();
        }
    }

    public void SetSubtitleStartText(string subtitleStartKey)
    {
        this.subtitleStartKey = subtitleStartKey;
    }

    public void SetSubtitles(SubtitleData[] subtitles)
    {
        this.subtitles = subtitles;
    }

    public void SetSounds(SoundData[] sounds)
    {
        this.sounds = sounds;
    }

    public void SkipVideo()
    {
        videoPlayer.Stop();
        // Skipping uses the same end path, so callbacks run and sound is restored.
        VideoPlayEndHandler(null);
    }
    #endregion

    #region Private methods

    private void VideoPlayEndHandler(VideoPlayer vp)
    {
        if (ResourceManager.GetGeneralSettings().DebugMode2)
        {
            Debug.Log("[VideoPlayer.EndPlaying]");
        }      
        if (_onVideoEnd != null)
        {
            _onVideoEnd();
        }
        // Cleared after calling so a second end event does not finish the action again.
        _onVideoEnd = null;
        RevertSoundPlay();
    }

    private void VideoErrorHandler(VideoPlayer vp, string msg)
    {
        if (ResourceManager.GetGeneralSettings().DebugMode2)
        {
            Debug.LogErrorFormat("[VideoPlayer.Error] {0}", msg);
        }
        if (_onVideoError != null)
        {
            _onVideoError(msg);
        }
        _onVideoError = null;
        // The end handler is dropped too, so a failed video does not call back a second time.
        _onVideoEnd = null;        
    }

    private IEnumerator PlaySoundsRoutine()
    {
        bool audioStoped = false;
        for (int i = 0; i < sounds.Length; i++)
        {
            SoundData sound = sounds[i];
            // Sounds that start before 0 or after the clip's length are skipped.
            if (sound.startTime > videoPlayer.clip.length || sound.startTime < 0)
            {
                continue;
            }
            while (videoPlayer.time < sound.startTime)
            {
                yield return null;
            }            
            // Music and ambient are stopped once, at the first sound, and locked until
            // RevertSoundPlay.
            if (!audioStoped)
            {
                audioStoped = true;
                AudioManager.Instance.LockAutoplay(true);
                AudioManager.Instance.StopMusic();
                AudioManager.Instance.StopAmbient();
            }

            // The second entry, index 1, plays looped at 0.6 with music unmuted; all others play
            // once at 0.7 with music muted.
            if (i == 1)
            {
                AudioManager.Instance.gameMusic.mute = false;
                AudioManager.Instance.PlayUISoundFromResources(sound.soundClipPath, 0.6f, true);
            }
            else
            {
                AudioManager.Instance.gameMusic.mute = true;
                AudioManager.Instance.PlayUISoundFromResources(sound.soundClipPath, 0.7f, false);
            }
            
        }
        if (audioStoped)
        {
            audioStoped = false;            
        }
        _currSoundsRoutine = null;
    }

    private void RevertSoundPlay()
    {
        AudioManager.Instance.LockAutoplay(false);
        AudioManager.Instance.PlayMusic();
        AudioManager.Instance.PlayAmbient();
        AudioManager.Instance.gameMusic.mute = false;
        AudioManager.Instance.PlayLocationMusic();
    }

    private IEnumerator ShowSubtitlesRoutine()
    {
        // Waits one frame so the player has begun and videoPlayer.time is current.
        yield return null;
        for (int i = 0; i < subtitles.Length; i++)
        {
            SubtitleData subtitle = subtitles[i];
            // Skips entries outside the clip or with an end time not after the start.
            if (subtitle.startTime > videoPlayer.clip.length || subtitle.startTime < 0 || subtitle.endTime <= subtitle.startTime)
            {
                continue;
            }
            subtitleText.text = string.Empty;
            subtitleStartText.text = string.Empty;
            while (videoPlayer.time < subtitle.startTime)
            {
                yield return null;
            }
            if (subtitle.needPause)
            {
                videoPlayer.Pause();
                // The play button shows 3 seconds after the pause so the subtitle can be read
                // first.
                this.After(3f, () =>
                {
                    playButton.gameObject.SetActive(true);
                });
                
            }
            if (subtitle.animateText)
            {
                string text = GetSubtitleText(subtitle.textKey);
                // Types at 0.04 seconds per character, so 50 characters take 2 seconds.
                float animationDuration = text.Length * 0.04f;
                // The cast needs subtitleText to be a TextMeshProUGUI, or it throws.
                TextMeshProUGUI dialogueText = (TextMeshProUGUI)subtitleText;
                dialogueText.maxVisibleCharacters = 0;
                dialogueText.text = text;
                Tweener dialogueTweeneer = dialogueText.DOMaxVisibleCharacters(text.Length, animationDuration).Play();
                _onPlayVideo += () =>
                {
                    dialogueTweeneer?.Complete();
                };
            }
            else
            {
                subtitleText.text = GetSubtitleText(subtitle.textKey);
            }
            subtitleStartText.text = GetSubtitleText(subtitleStartKey);
            while (videoPlayer.time < subtitle.endTime)
            {
                yield return null;
            }
            subtitleText.text = string.Empty;
            subtitleStartText.text = string.Empty;
        }
        
        _currSubtitlesRoutine = null;
    }

    void PauseVideo()
    {
        videoPlayer.Pause();
        playButton.gameObject.SetActive(true);
    }

    void ShowVideoTime()
    {
    }
    #endregion

    #region Utilities

    private string GetSubtitleText(string textKey)
    {
        // Text is looked up in the Common table with two leading spaces; an empty key gives an
        // empty string.
        return !string.IsNullOrEmpty(textKey) ? "  " + Language.Get(textKey, "Common") : string.Empty;
    }

    #endregion
}
