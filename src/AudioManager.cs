/*
 * Singleton that owns the music source, the UI one-shot source and the ambient controller. Start
 * restores the mute flags from PlayerPrefs (1 means muted) and applies them to each source. UI
 * sounds come either from an AudioClipType mapped to a clip under "Audio/UI", or from
 * AudioContainer assets loaded from the "settings" bundle and cached by name. When "Level_scene"
 * or "ToyToyScene" loads, ambient stops at once. A handler then waits for the loading screen to
 * close before starting location or blast music and ambient. Music plays only while gameMusic is
 * enabled, and that follows _musicOn.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : MonoSingleton<AudioManager>
{
    /// <summary>
    /// Loaded once from MusicAudioContainer and then reused; NonSerialized keeps it out of saved
    /// data.
    /// </summary>
    [NonSerialized]
	[HideInInspector]
	public AudioClip locationMusicClip;

	[NonSerialized]
	[HideInInspector]
	public AudioClip blastMusicClip;

	public AudioSource gameMusic;

	public AudioSource uiAudioSource;

	public AmbientSoundPlayerController ambientPlayers;

    private bool _musicOn;
    private bool _soundOn;
    /// <summary>
    /// When true, closing "SceneLoadingScreen" starts neither location music nor ambient.
    /// </summary>
    private bool _lockAutoplay;

	/// <summary>
	/// Only containers that loaded are stored, so a failed lookup is tried again on the next call.
	/// </summary>
	private Dictionary<string, AudioContainer> audioContainers = new Dictionary<string, AudioContainer>();

	private void Start()
	{
		SceneLoader.OnSceneWasLoaded += SceneManager_activeSceneChanged;
		SwitchMusic(PlayerPrefs.GetInt("PlayerPrefs.MuteMusic") == 0);
		// SwitchMusic only acts on a change, and _musicOn starts false, so a muted preference
		// changes nothing there. This explicit call still disables the music source; the same
		// holds for the sound calls below.
		UpdateMusicPlayers();
		SwitchSound(PlayerPrefs.GetInt("PlayerPrefs.MuteSound") == 0);
		UpdateUISource();
		UpdateSoundSources();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// The loading-screen handler may still be subscribed if the screen never closed, so it is
		// removed here too.
		UISceneLoadingScreen.OnCloseLoadingScreen -= StartMusicOnLoadingScreenClosed;
		SceneLoader.OnSceneWasLoaded -= SceneManager_activeSceneChanged;
	}

    /// <summary>
    /// Maps a type to a clip name and volume, for example DefaultWindowOpen gives "ui_popup" at
    /// scale 2. Types without a case, such as MusicAudioSource, leave the name empty, and
    /// PlayUISound(string) then plays nothing.
    /// </summary>
    public void PlayDefaultUISound(AudioClipType clipType)
    {
        var clipName = string.Empty;
        var volumeScale = 1f;
        switch (clipType)
        {
            case AudioClipType.StartGameUIButton: clipName = "ui_play"; break;
            case AudioClipType.QuestDone: clipName = "ui_quest_done"; break;
            case AudioClipType.FillUIQuestSlider: clipName = "ui_quest_fill"; break;
            case AudioClipType.DefaultButton: clipName = "ui_confirm"; break;
            case AudioClipType.DefaultClick: clipName = "ui_confirm"; break;
            case AudioClipType.DefaultWindowOpen: clipName = "ui_popup"; volumeScale = 2f; break;
            case AudioClipType.DefaultCloseButton: clipName = "ui_close"; break;
            case AudioClipType.DefaultClickTab: clipName = "ui_tab"; break;
            case AudioClipType.Logo: clipName = "logo"; volumeScale = 0.7f; break;
            case AudioClipType.CustomCloseButton: clipName = "ui_custom_button_close"; break;
            case AudioClipType.CustomOpenPopup: clipName = "ui_custom_open"; break;
            case AudioClipType.CustomPlayButton: clipName = "ui_custom_play_button"; break;
            case AudioClipType.GetRewardButton: clipName = "reward_button"; break;
            case AudioClipType.WoodenFence: clipName = "wooden_fence" ; volumeScale = 0.4f; break;
            case AudioClipType.DefaultWindowClose: clipName = "none"; volumeScale = 2f; break;
            case AudioClipType.AppearObject: clipName = "none"; break;
            case AudioClipType.AppearRoads: clipName = "none"; break;
            case AudioClipType.ApprearPlants: clipName = "none"; break;
        }
        PlayUISound(clipName, volumeScale);
    }

	public void PlayUISound(AudioClip clip, float volumeScale = 1f)
	{
		// UpdateUISource disables this source when sound is muted, so one-shots are dropped rather
		// than queued.
		if (uiAudioSource.enabled)
		{
			uiAudioSource.PlayOneShot(clip, volumeScale);
		}
	}

    /// <summary>
    /// Replaces the music clip on gameMusic and applies volumeScale as its volume, only while music
    /// is enabled. Looping depends on gameMusic's own loop setting, because it isn't set here.
    /// </summary>
    public void PlayUISoundWithLooping(AudioClip clip, float volumeScale = 1f)
    {
        if (gameMusic.enabled)
        {
            gameMusic.clip = clip;
            gameMusic.volume = volumeScale;
            UpdateMusicPlayers();
        }
    }

    public void PlayUISound(string clipName, float volumeScale = 1f)
	{
		if (!String.IsNullOrEmpty(clipName))
		{
			var clip = ResourceManager.GetResource<AudioClip>("Audio/UI", clipName);

            PlayUISound(clip, volumeScale);
		}
	}

	public void PlayACSound(string audioContainerName, string clipName)
	{
		// Both names are needed to find a clip; an empty one plays nothing.
		if (String.IsNullOrEmpty(audioContainerName) || String.IsNullOrEmpty(clipName))
		{
			return;
		}

		var ac = LoadAudioContainer(audioContainerName);
        if (ac != null)
        {
            var audioData = ac.GetAudioData(clipName);
            // If the container has no matching clip name, audioData is null and nothing plays.
            if (audioData == null)
            {
                return;
            }
            // Plays with the per-entry volumeScale stored in the container.
            AudioClip clip = AssetBundlesLoader.Instance.GetSoundByAudioData(audioData);
            PlayUISound(clip, audioData.volumeScale);
        }
    }

    public void PlayACSoundOnFrameEnd(string audioContainerName, string clipName)
    {
        StartCoroutine(PlayACSoundOnFrameEndRoutine(audioContainerName, clipName));
    }

    private IEnumerator PlayACSoundOnFrameEndRoutine(string audioContainerName, string clipName)
    {
        // Defers playback until the current frame has finished rendering.
        yield return new WaitForEndOfFrame();
        PlayACSound(audioContainerName, clipName);
    }

    /// <summary>
    /// On a cache miss, it loads only if the "settings" bundle is already loaded. Exceptions are
    /// logged and treated as not found, so the method returns null.
    /// </summary>
    private AudioContainer LoadAudioContainer(string audioContainerName)
	{
		AudioContainer ac = null;
		if (!audioContainers.TryGetValue(audioContainerName, out ac))
		{
            try
            {
                if (AssetBundlesLoader.Instance.IsAssetBundleLoaded("settings"))
                {
                    ac = AssetBundlesLoader.Instance.GetBundleAssetByName<AudioContainer>("settings", audioContainerName, true);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }

            // Uses Unity's Object truth test, which is false for null or destroyed objects.
            if (ac)
			{
				audioContainers.Add(audioContainerName, ac);
			}
		}
		return ac;
	}

	public void PlayUISoundFromResources(string resPath, float volumeScale = 1f, bool loop = false)
	{
        var clip = Resources.Load<AudioClip>(resPath);
        if (loop)
        {
            PlayUISoundWithLooping(clip, volumeScale);
        }
        else
        {
            PlayUISound(clip, volumeScale);
        }
		
	}

    #region Music

	/// <summary>
	/// Loads and caches the blast theme on first use. It leaves the current music unchanged when no
	/// clip can be obtained.
	/// </summary>
	public void PlayBlastLevelMusic()
	{
		if (blastMusicClip == null)
		{
			var container = LoadAudioContainer("MusicAudioContainer");
            if (container != null)
            {
                var data = container.GetAudioData("rancho_level_blast_theme_full");
                blastMusicClip = AssetBundlesLoader.Instance.GetSoundByAudioData(data);
            }
        }
        if (blastMusicClip == null)
        {
            return;
        }

        gameMusic.clip = blastMusicClip;
        UpdateMusicPlayers();
    }

    public void PlayLocationMusic()
    {
        if (locationMusicClip == null)
        {
            var container = LoadAudioContainer("MusicAudioContainer");
            if (container != null)
            {
                var data = container.GetAudioData("rancho_location_theme_full");
                locationMusicClip = AssetBundlesLoader.Instance.GetSoundByAudioData(data);
            }            
        }
        if (locationMusicClip == null)
        {
            return;
        }
        gameMusic.clip = locationMusicClip;
        UpdateMusicPlayers();
    }

    #endregion

    #region Audio Sources State

    /// <summary>
    /// Stores MuteMusic as 0 for on and 1 for off, and applies it only when the flag actually
    /// changes.
    /// </summary>
    public void SwitchMusic(bool value, bool fromMatch3 = false)
	{
		if (_musicOn != value)
		{
			_musicOn = value;
			PlayerPrefs.SetInt("PlayerPrefs.MuteMusic", _musicOn ? 0 : 1);
			PlayerPrefs.Save();
			UpdateMusicPlayers();
		}
	}

	public void SwitchSound(bool value, bool fromMatch3 = false)
	{
		if (_soundOn != value)
		{
			_soundOn = value;
			PlayerPrefs.SetInt("PlayerPrefs.MuteSound", _soundOn ? 0 : 1);
			PlayerPrefs.Save();
			UpdateUISource();
			// With fromMatch3 set, only the UI source follows the flag and the ambient players
			// keep their state.
			if (!fromMatch3)
			{
				UpdateSoundSources();
			}
		}
	}

	public bool IsMusicOn()
	{
		return _musicOn;
	}

	public bool IsSoundOn()
	{
		return _soundOn;
	}

    public void LockAutoplay(bool locked)
    {
        _lockAutoplay = locked;
    }

	/// <summary>
	/// Despite the name, this stops ambient when sound is muted, because UpdateSoundSources picks
	/// play or stop from _soundOn.
	/// </summary>
	public void PlayAmbient()
	{
		UpdateSoundSources();
	}

    public void StopAmbient()
    {
        ambientPlayers.StopAmbient();
    }

    public void PlayMusic()
    {
        // Won't restart a clip that is already playing, and does nothing while the source is
        // disabled.
        if (gameMusic.enabled && !gameMusic.isPlaying)
        {
            gameMusic.Play();
        }
    }

    public void StopMusic()
    {
        gameMusic.Stop();
    }

    private void UpdateMusicPlayers()
    {
        gameMusic.enabled = _musicOn ;

        if (_musicOn)
        {
            PlayMusic();
        }
        else
        {
            StopMusic();
        }
    }

    private void UpdateUISource()
        => uiAudioSource.enabled = _soundOn;

    private void UpdateSoundSources()
    {
        if (_soundOn)
        {
            ambientPlayers.PlayAmbient();
        }
        else
        {
            ambientPlayers.StopAmbient();
        }
    }

    #endregion

    private void SceneManager_activeSceneChanged(string lastScene, string currScene)
    {
        // Ambient stops right away, while music waits for the loading screen to close; a
        // subscription is added on every such scene load.
        if (currScene == "Level_scene" || currScene == "ToyToyScene")
        {
            UISceneLoadingScreen.OnCloseLoadingScreen += StartMusicOnLoadingScreenClosed;
            StopAmbient();
        }
    }

    /// <summary>
    /// The handler removes itself only for the two known screen names, so any other closing screen
    /// leaves it subscribed.
    /// </summary>
    private void StartMusicOnLoadingScreenClosed(string nameId)
    {
        if (nameId == "SceneLoadingScreen")
        {
            UISceneLoadingScreen.OnCloseLoadingScreen -= StartMusicOnLoadingScreenClosed;
            // When autoplay is locked, the handler still unsubscribes but starts nothing.
            if (_lockAutoplay)
            {
            }
            else
            {
                PlayLocationMusic();
                UpdateSoundSources();
            }
        }
        else if (nameId == "SceneLoadingScreenBlast")
        {
            UISceneLoadingScreen.OnCloseLoadingScreen -= StartMusicOnLoadingScreenClosed;
            // The blast screen starts music only; ambient is not restarted here.
            PlayBlastLevelMusic();
        }
    }
}

/// <summary>
/// Unity serializes enum fields such as AudioEmitter.clipType by numeric value, so inserting or
/// reordering entries changes what existing assets point to.
/// </summary>
public enum AudioClipType
{
    /// <summary>
    /// AudioEmitter routes this value to PlayACSound with its own container and clip names;
    /// PlayDefaultUISound has no case for it.
    /// </summary>
    CustomAudioContainer,

    //Audio sources
    MusicAudioSource,
    /// <summary>
    /// These source entries have no case in PlayDefaultUISound and play nothing there.
    /// </summary>
    SoundAudioSource,
    UIAudioSource,

    //UI
    StartGameUIButton,
    QuestDone,
    FillUIQuestSlider,
    DefaultButton,
    DefaultClick,   // Different to DefaultButton, used for simple component clicks, like checkboxes on toggle window
    DefaultWindowOpen,
    DefaultCloseButton,
    DefaultClickTab,
    Logo,
    CustomOpenPopup,
    CustomPlayButton,
    CustomCloseButton,
    GetRewardButton,
    WoodenFence,
    DefaultWindowClose,
    // toy2
    AppearObject,
    AppearRoads,
    ApprearPlants,
}
