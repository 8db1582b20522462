using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One promoted-game banner of the "more games" panel: shows the banner's picture, downloaded into a
/// texture of its own (the panel destroys it).
/// </summary>
public class UIBanner : MonoBehaviour
{
    public Image image;

    public void InitByResponse(BannerController.Banner banner)
    {
        Texture2D texture = new Texture2D(2, 2);
        image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        if (!string.IsNullOrEmpty(banner.imageUrl))
            StartCoroutine(LoadImage(banner.imageUrl, texture));
    }

    private IEnumerator LoadImage(string url, Texture2D texture)
    {
        WWW www = new WWW(url);
        yield return www;
        // A failed download keeps the blank picture.
        if (www.error != null || !texture.LoadImage(www.bytes))
            yield break;
        image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
}
