using UnityEngine;

/// <summary>
/// One piece of a historical photo: its sprite, size and place on the photo, and whether the
/// player has found it.
/// </summary>
public class PhotoFragment
{
    public string Id { get; set; }
    public string SpriteName { get; set; }
    public FragmentSize Size { get; set; }
    public int PointX { get; set; }
    public int PointY { get; set; }
    public bool Rotated { get; set; }
    public bool Unlocked { get; set; }
    public string HistoricalPhotoId { get; set; }

    /// <summary>
    /// The fragment's sprite, in the photo's folder of the shared resources.
    /// </summary>
    public Sprite Sprite
    {
        get
        {
            return MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>("commonresources", "HistoricalPhotos", HistoricalPhotoId + "/" + SpriteName, "png", true);
        }
    }
}
