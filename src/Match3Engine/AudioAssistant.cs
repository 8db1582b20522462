/*
 * Puzzle sound effects play by clip name through static methods, which all go through Main, an
 * instance created on demand. Each shot loads its clip from Resources under ClipsPath, adds a new
 * AudioSource to this object, plays the clip once, and removes that source soon after the clip
 * ends. _lastShot keeps the last play time of each clip name, so a repeat within MinSpacing is
 * dropped unless forced. Mute flags live in PlayerPrefs, where 0 means on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    /// <summary>
    /// Sounds of the puzzle: a shot plays a clip of Resources/Audio/Match3 by name on a pooled
    /// AudioSource; the same clip does not start twice within its own spacing unless forced.
    /// Sound and music can be switched off (kept in PlayerPrefs).
    /// </summary>
    public class AudioAssistant : MonoBehaviour
    {
        public static AudioAssistant main;

        private const string ClipsPath = "Audio/Match3/";
        private const float MinSpacing = 0.05f;

        private readonly Dictionary<string, float> _lastShot = new Dictionary<string, float>();
        private AudioSource _music;
        private AudioSource _cyclic;

        private static AudioAssistant Main
        {
            get
            {
                // When no instance exists yet, a new GameObject is made; AddComponent runs Awake,
                // which also sets main.
                if (!main)
                    main = new GameObject("AudioAssistant").AddComponent<AudioAssistant>();
                return main;
            }
        }

        private void Awake()
        {
            main = this;
        }

        /// <summary>
        /// A missing key reads as 0, so sound is on by default.
        /// </summary>
        private static bool SoundOn { get { return PlayerPrefs.GetInt(Constants.PLAYER_PREFS_MUTE_SOUND_M3, 0) == 0; } }

        public static void Shot(string clip, float volume = 1f)
        {
            Main.Play(clip, volume, false);
        }

        public static void ShotForced(string clip, float volume = 1f)
        {
            Main.Play(clip, volume, true);
        }

        public static void ShotWithDelay(string clip, float delay)
        {
            Main.StartCoroutine(Main.DelayRoutine(clip, delay));
        }

        private IEnumerator DelayRoutine(string clip, float delay)
        {
            yield return new WaitForSeconds(delay);
            Play(clip, 1f, false);
        }

        private void Play(string clip, float volume, bool forced)
        {
            if (!SoundOn || string.IsNullOrEmpty(clip))
                return;
            float last;
            // Example: a clip shot at 1.00 s and again at 1.03 s is skipped, since 0.03 is less
            // than 0.05; a shot at 1.06 plays.
            if (!forced && _lastShot.TryGetValue(clip, out last) && Time.time - last < MinSpacing)
                return;
            // The time is recorded before loading, so a clip that fails to load is spaced too.
            _lastShot[clip] = Time.time;
            var audioClip = Resources.Load<AudioClip>(ClipsPath + clip);
            if (!audioClip)
                return;
            var source = gameObject.AddComponent<AudioSource>();
            source.PlayOneShot(audioClip, volume);
            // The extra 0.1 s lets the one-shot finish before its source is removed.
            Destroy(source, audioClip.length + 0.1f);
        }

        /// <summary>
        /// Stops the looping sound (a charging cannon's hum).
        /// </summary>
        public static void StopCyclic()
        {
            if (main && main._cyclic)
                main._cyclic.Stop();
        }

        public static void SwitchSound(bool on)
        {
            PlayerPrefs.SetInt(Constants.PLAYER_PREFS_MUTE_SOUND_M3, on ? 0 : 1);
            if (!on)
                StopCyclic();
        }

        public static void SwitchMusic(bool on)
        {
            PlayerPrefs.SetInt(Constants.PLAYER_PREFS_MUTE_MUSIC_M3, on ? 0 : 1);
            if (main && main._music)
                main._music.mute = !on;
        }
    }
}
