/*
 * Also runs in edit mode, and on Awake logs the object name of every active Image that has no
 * sprite or a sprite named UISprite.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class ShowNullSprite : MonoBehaviour
{
	public ShowNullSprite()
	{
	}

	public void Awake()
	{
		Image[] images = FindObjectsOfType<Image>();
		Image[] array = images;
		for (int i = 0; i < array.Length; i++)
		{
			Image image = array[i];
			if (image.sprite == null)
			{
				Debug.Log("im " + image.gameObject.name);
			}
			else if (image.sprite.name == "UISprite")
			{
				Debug.Log("im " + image.gameObject.name);
			}
		}
	}
}
