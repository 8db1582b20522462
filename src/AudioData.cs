using System;

/// <summary>
/// One sound of an AudioContainer: the name the game asks for, its volume, and where the clip is
/// (bundle and asset path; a path under a Resources folder also works without the bundle).
/// </summary>
[Serializable]
public class AudioData
{
    public string clipName;
    public float volumeScale = 1f;
    public string bundleName;
    public string assetPath;
}
