/*
 * ScriptableObject listing AudioData entries. Entries are looked up by clipName or picked at
 * random; AudioManager loads these containers from the "settings" bundle.
 */
using System.Linq;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Objects/AudioContainer")]
public class AudioContainer : ScriptableObject
{
    [SerializeField, AssetBundle]
    private string _commonBundle;
    [SerializeField, GUIDToAsset(typeof(UnityEngine.Object))]
    private string _folder;

    [Space(5)]
    public AudioData[] audio;

    public AudioData GetAudioData(string name)
    {
        // Returns the first entry with a matching clipName, or null when none matches.
        return audio.FirstOrDefault(e => e.clipName == name);
    }

    public AudioData GetRandomAudioData()
    {
        return audio[Random.Range(0, audio.Length)];
    }
}
