/*
 * Displays one friend entry. Setting the origin writes the friend's name and, unless the profile
 * picture is a silhouette, downloads the picture in a coroutine and shows it as the icon.
 * Selection is a toggle, read and written through Active or Check.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class UIFriend : UIObject<Friend>
{
	public Image iconImage;

	public TMPro.TMP_Text nameTextElement;

	[SerializeField]
	public Toggle _toggle;

	public bool Active
	{
		get { return _toggle.isOn; }
		set { _toggle.isOn = value; }
	}

	protected override void OnOriginSet()
	{
		nameTextElement.text = Origin.UserInfo.Name;
		// StartCoroutine needs an active object. An inactive entry keeps its current icon and does
		// not try again.
		if (gameObject.activeInHierarchy && !Origin.UserInfo.PictureIsSilhouette)
		{
			StartCoroutine(GetUserImage());
		}
	}

	public void OnButtonClick()
	{
		
	}

	public void Check(bool op) {
		Active = op;
	}

	private IEnumerator GetUserImage()
	{
		UnityWebRequest req = UnityWebRequest.Get(Origin.UserInfo.PictureUrl);
		yield return req.Send();

		if (req.isNetworkError)
		{
			if(ResourceManager.GetGeneralSettings().DebugMode2)
				Debug.LogFormat("Error: {0}", req.error);
		}
		else
		{
			// 403 and 404 responses count as "no picture", and the existing icon is kept.
			if (req.responseCode == 404 || req.responseCode == 403)
			{
				if(ResourceManager.GetGeneralSettings().DebugMode2)
					Debug.LogFormat("Error: {0}", req.responseCode);
				yield break;
			}
			
			// LoadImage replaces the size and format with those of the decoded image, so 128x128
			// DXT1 is only the initial allocation.
			var texture = new Texture2D(128, 128, TextureFormat.DXT1, false);
			texture.LoadImage(req.downloadHandler.data);

			iconImage.sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0f, 0f));
		}
	}
}
