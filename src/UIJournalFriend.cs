/*
 * Shows a journal friend's sprite with either the friend's localized name or its unavailable name,
 * depending on whether the friend is unlocked. The view refreshes each time Origin is set.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIJournalFriend : UIObject<JournalFriend>
{
	public Image photoImage;
	public TMP_Text textElement;

	protected override void OnOriginSet()
	{
		UpdateImage();
	}

	public void UpdateImage()
	{
		photoImage.sprite = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>("commonresources", "JournalFriends", Origin.CurrentSpriteName);
		textElement.text = Origin.Unlocked ? Origin.LocalizedName : Origin.UnavailableName;
	}
}
