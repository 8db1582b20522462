/*
 * Displays a historical photo in one of three states. A locked photo shows the lock. A fully
 * unlocked photo shows the whole image, loaded by the photo's id. A partly unlocked photo shows
 * each unlocked fragment at its own point. The fragment container adds views only for fragments it
 * doesn't hold yet, then repositions every view it holds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIHistoricalPhoto : UIObject<HistoricalPhoto>
{
	public GameObject goLock;
	public Image imageUnlocked;
	public UIPhotoFragmentsContainer fragmentsContainer;

	public void UpdateImage()
	{
		if (Origin.IsAllFragmentsLocked())
		{
			goLock.SetActive(true);
			imageUnlocked.gameObject.SetActive(false);
			fragmentsContainer.elementsRoot.gameObject.SetActive(false);
		}		
		else if (Origin.IsAllFragmentsUnlocked())
		{
			goLock.SetActive(false);
			imageUnlocked.gameObject.SetActive(true);
			// The sprite path uses the id twice, once as the folder and once as the file, inside
			// the HistoricalPhotos group.
			imageUnlocked.sprite = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>("commonresources", "HistoricalPhotos", Origin.Id + "/" + Origin.Id);
			fragmentsContainer.elementsRoot.gameObject.SetActive(false);
		}
		else
		{
			goLock.SetActive(false);
			imageUnlocked.gameObject.SetActive(false);
			fragmentsContainer.elementsRoot.gameObject.SetActive(true);
			fragmentsContainer.UpdateContainer(Origin.GetUnlockedFragments());
		}
	}
}

public class UIPhotoFragmentsContainer : UIContainer<UIPhotoFragment, PhotoFragment>
{
	protected override string GetKey(PhotoFragment origin)
	{
		return origin.Id;
	}

	public void UpdateContainer(IEnumerable<PhotoFragment> fragments)
	{
		foreach (var fragment in fragments)
		{
			// Views are keyed by fragment id, so repeat calls don't duplicate them; fragments are
			// never removed here.
			if (!Contains(fragment))
			{
				Add(fragment);
			}
		}
		Foreach(x => x.UpdateFragment());
	}
}

public class UIPhotoFragment : UIObject<PhotoFragment>
{
	public Image fragmentImage;

	public void UpdateFragment()
	{
		var t = transform as RectTransform;
		t.anchoredPosition = new Vector2(Origin.PointX, Origin.PointY);
		fragmentImage.sprite = Origin.Sprite;
		// Native size keeps each fragment at its sprite's pixel size around the anchored point set
		// above.
		fragmentImage.SetNativeSize();
	}
}
