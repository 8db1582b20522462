/*
 * Rebuilds the banner list from the banner controller's available banners each time the panel is
 * enabled, and tears the list down on disable. Each banner is a clone of the template placed under
 * content.
 */
using UnityEngine;
using System.Collections.Generic;
using JetBrains.Annotations;

public class UIMoreGamesPanel : MonoBehaviour
{
	public UIBanner template;
	public Transform content;

	private List<UIBanner> _activebanners = new List<UIBanner>();
	
    public void OnEnable()
    {
    	Init();
    }

	private void Clear()
	{
		foreach (Transform t in content) {
			Destroy(t.gameObject);
		}
	}

	private void Init()
	{
		var manager = MonoSingleton<BannerController>.Instance;
		
		// Everything under content is removed first, including any leftovers, before new banners
		// are spawned.
		Clear();

	    foreach (var respBanner in manager.data.availableBanners) {
		    UIBanner b = Instantiate(template, content.transform);
	        b.InitByResponse(respBanner);
		    _activebanners.Add(b);
	    }
	}

	[UsedImplicitly]
	void OnDisable()
	{
		foreach (UIBanner banner in _activebanners)
		{
			Destroy(banner.image.sprite.texture);
		}
		
		Clear();
		_activebanners.Clear();
		gameObject.SetActive(false);
	}
}
