/*
 * Product UI that loads its chapter sprite from the configured bundle and path on first read and
 * caches it; a null result is retried on the next read.
 */
using UnityEngine;

public class UIChapterRewardProduct : UIBaseProduct
{
    [AssetBundle("m_sprite")]
    [Space]
    public string bundleName;
    public string fullPath;
    private Sprite chapterImage;

    public override Products.BaseProduct Origin
    {
        get
        {
            return base.Origin;
        }
        set
        {
            base.Origin = value;
        }
    }

    public Sprite ChapterImage
    {
        get
        {
            if (!chapterImage)
            {
                chapterImage = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<Sprite>(bundleName, fullPath, true);
            }
            return chapterImage;
        }
    }
}
