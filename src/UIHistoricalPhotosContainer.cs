/*
 * Keeps the pooled photo views in step with every historical photo in the journal. It adds any
 * missing view by photo id and refreshes each photo's lock or image state.
 */
using System;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class UIHistoricalPhotosContainer : UIContainerWithPool<UIHistoricalPhoto, HistoricalPhoto>
{
	protected override string GetKey(HistoricalPhoto origin)
	{
		return origin.Id;
	}

	public void UpdateContainer()
	{
		var photos = MonoSingleton<GameController>.Instance.Journal.GetAllHistoricalPhotos();
		foreach (var photo in photos)
		{
			if (!Contains(photo))
			{
				Add(photo);
			}

			GetByOrigin(photo).UpdateImage();
		}
	}
}
