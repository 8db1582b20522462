using UnityEngine;

/// <summary>
/// Component that plays either a default UI sound or a named container clip.
/// </summary>
public class AudioEmitter : MonoBehaviour
{
    public AudioClipType clipType;
    public string customClipContainerName;
    public string customClipName;

    protected virtual void Awake()
    {

    }

    public void PlayUISound()
    {
        //When stopping playmode this component tries to play sound, but instance destroyed already because of game quit/exit
        if (!MonoSingleton<AudioManager>.HasInstance)
        {
            return;
        }
        // For CustomAudioContainer, both customClipContainerName and customClipName must be set,
        // or nothing plays.
        if (clipType == AudioClipType.CustomAudioContainer)
        {
            MonoSingleton<AudioManager>.Instance.PlayACSound(customClipContainerName, customClipName);
        }
        else
        {
            MonoSingleton<AudioManager>.Instance.PlayDefaultUISound(clipType);
        }
    }
}
