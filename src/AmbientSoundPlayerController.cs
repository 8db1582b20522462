/*
 * Plays ambient clips only while the scene named "Level_scene" is active and sound is on. It
 * alternates between two players, so each new random clip starts on the other source and the mixer
 * moves to that player's snapshot. SceneLoader.OnSceneWasLoaded records the scene name and then
 * starts or stops ambient. While the component is enabled, Update calls TrySwitchAmbient every
 * frame; once the current clip's length has passed, the players swap and a random clip starts.
 * StopAmbient mutes the mixer group, stops both sources and disables the component so polling
 * stops, and PlayAmbient enables it again.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AmbientSoundPlayerController : MonoBehaviour
{
    private enum AmbientType
    {
        None,
        Music,
        AmbientSound
    }

    [System.Serializable]
    public class AmbientSoundPlayer
    {
        public AudioSource source;
        /// <summary>
        /// Mixer snapshot moved to, over transitionDuration seconds, when this player becomes the
        /// primary one.
        /// </summary>
        public AudioMixerSnapshot snaphot;
    }

    public AmbientSoundPlayer player1;
    public AmbientSoundPlayer player2;
    public AudioClip[] ambientSounds;
    public float transitionDuration;

    private string _activeSceneName = "";
    private AmbientType _currentAmbientType = AmbientType.None;
    /// <summary>
    /// Time.time at which the current clip ends; 0 makes the next check due at once. A 42 s clip
    /// started at Time.time 100 sets this to 142.
    /// </summary>
    private float _nextSwapTime = 0f;
    /// <summary>
    /// _primaryPlayer is the source that just started a clip; _waitingPlayer is the other one, and
    /// SwapPlayers exchanges them on each switch.
    /// </summary>
    private AmbientSoundPlayer _primaryPlayer;
    private AmbientSoundPlayer _waitingPlayer;
    private AudioMixer _audioMixer;
    
    #region MonoBehaviour

    private void Awake()
    {
        _audioMixer = Resources.Load<AudioMixer>("Audio/MainAudioMixer");
        InitPlayers();
        // Subscribed here and removed in OnDestroy, so the static event never calls a destroyed
        // controller.
        SceneLoader.OnSceneWasLoaded += SceneManager_activeSceneChanged;
    }

    private void OnDestroy()
    {
        SceneLoader.OnSceneWasLoaded -= SceneManager_activeSceneChanged;
    }

    private void Update()
    {
        TrySwitchAmbient();
    }

    #endregion

    #region Public API

    public void PlayAmbient()
    {
        // Returns without enabling the component when sound is off or the level scene isn't
        // active, so Update stays off.
        if (!MonoSingleton<AudioManager>.Instance.IsSoundOn() || _activeSceneName != "Level_scene")
        {
            return;
        }
        enabled = true;
        // 0 dB restores the group that StopAmbient pushed down to -80 dB.
        _audioMixer.SetFloat("LocationItemsVolume", 0);
        // After StopAmbient, _nextSwapTime is 0, so a switch is due and a random clip starts here.
        // The first-clip fallback below runs only when no switch is due or there are fewer than
        // two clips, and it does not set _nextSwapTime.
        if (TrySwitchAmbient())
        {
            return;
        }
        _primaryPlayer.source.clip = ambientSounds[0];
        _primaryPlayer.source.Play();
    }

    public void StopAmbient()
    {
        // -80 dB is the mixer's floor, which silences the group.
        _audioMixer.SetFloat("LocationItemsVolume", -80);
        _primaryPlayer.source.Stop();
        _waitingPlayer.source.Stop();
        _currentAmbientType = AmbientType.None;
        // Resetting to 0 makes the first check after the next PlayAmbient switch immediately.
        _nextSwapTime = 0;
        enabled = false;
    }

    #endregion

    #region Private methods

    private void InitPlayers()
    {
        _primaryPlayer = player1;
        _waitingPlayer = player2;
    }

    private void SwapPlayers()
    {
        var savedPrimaryPlayer = _primaryPlayer;
        _primaryPlayer = _waitingPlayer;
        _waitingPlayer = savedPrimaryPlayer;
    }

    private bool TrySwitchAmbient()
    {
        if (!ShouldSwitchClip())
        {
            return false;
        }

        // With one clip or none there is nothing to alternate, so the caller's fallback handles
        // playback.
        if (ambientSounds.Length <= 1)
        {
            return false;
        }

        // Swapping first puts the new clip on the source that was idle; the previous primary is
        // not stopped here.
        SwapPlayers();

        _currentAmbientType = GetNewAmbientType();

        // The integer Random.Range excludes its upper bound, so the index runs from 0 to Length-1;
        // the same clip can be picked twice in a row.
        _primaryPlayer.source.clip = ambientSounds[Random.Range(0, ambientSounds.Length)];
        _nextSwapTime = Time.time + _primaryPlayer.source.clip.length;
        _primaryPlayer.source.Play();

        _primaryPlayer.snaphot.TransitionTo(transitionDuration);

        return true;
    }

    private bool ShouldSwitchClip()
    {
        return _activeSceneName == "Level_scene" && Time.time >= _nextSwapTime;
    }

    private AmbientType GetNewAmbientType()
    {
        return _activeSceneName == "Level_scene" ? AmbientType.AmbientSound : AmbientType.None;
    }

    /// <summary>
    /// arg0 is the previous scene name and is not used.
    /// </summary>
    private void SceneManager_activeSceneChanged(string arg0, string currentSceneName)
    {
        _activeSceneName = currentSceneName;
        
        if (_activeSceneName == "Level_scene")
        {
            PlayAmbient();
        }
        else
        {
            if (ResourceManager.GetGeneralSettings().DebugMode)
            {
                Debug.LogWarning("STOPPED");
            }
            StopAmbient();
        }
    }
    #endregion
}
