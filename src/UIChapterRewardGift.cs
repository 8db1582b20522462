/*
 * Holds the data for a chapter reward. On first access it loads the chapter sprite from an asset
 * bundle and caches it, so the bundle and path strings must be set before then.
 */
using UnityEngine;

public class UIChapterRewardGift : UIBaseGift
{
	public string chapterSpriteName;
	public string bundleName;
	public string fullPath;
	
	private Sprite chapterImage;

	public override Gifts.GiftNode Origin
	{
		get => base.Origin;
		set => base.Origin = value;
	}

	public Sprite ChapterImage
	{
		get
		{
			if (!chapterImage)
			{
				chapterImage = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<Sprite>(bundleName, fullPath + chapterSpriteName);
			}

			return chapterImage;
		}
	}
}
