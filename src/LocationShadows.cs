/*
 * Shades a location's sprites according to quest progress. Each time the game controller reports
 * location assets loaded, Init compares this location's index with the current chapter's location
 * index: reached locations optionally advance a building skin, later ones get their child sprites
 * tinted with shadowColor, and the component then registers itself with the locations manager. The
 * other public methods tint, whiten or fade child sprites, skipping renderers under
 * parentsToNotShadow except when whitening.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Quests;
using System.Collections;

public class LocationShadows : MonoBehaviour
{
	public int locationIndex = 0;
	public string locationName;
	[Header("Building Settings (для плашки)")]
	public string buildingName;
	public string progressSkin;
	public Transform[] parentsToNotShadow;
	public Color shadowColor = new Color(0.4f, 0.4f, 0.4f, 1f);
	public float timeOfChange = 3f;

	private void OnEnable()
	{
		// Init runs again on every later load event while this component stays enabled.
		GameController.Instance.OnLocationAssetsLoad += Init;
	}

	private void OnDisable()
	{
		// Avoids touching the controller when it no longer exists during teardown.
		if (GameController.HasInstance)
			GameController.Instance.OnLocationAssetsLoad -= Init;
	}

	private void Init()
	{
		var needOpenCapterIndex = QuestSystem.Instance.GetCurrentChapter().LocationIndex;

		// For example, if the current chapter's location index is 2, locations 0 to 2 count as
		// open and location 3 is shadowed.
		if (locationIndex <= needOpenCapterIndex)
		{
			if (!string.IsNullOrEmpty(buildingName) && !string.IsNullOrEmpty(progressSkin))
				GameController.Instance.Locations.ProgressBuilding(buildingName, progressSkin);
		}
		else
		{
			ChangeSpritesColor();
		}

		// Registration happens in both branches.
		GameController.Instance.Locations.AddLocationShadow(this);
	}

	[ContextMenu(nameof(ChangeSpritesColor))]
	public void ChangeSpritesColor()
    {
        List<SpriteRenderer> self = new List<SpriteRenderer>(GetComponentsInChildren<SpriteRenderer>());
        List<SpriteRenderer> parents = new List<SpriteRenderer>();

        for (int i = 0; i < parentsToNotShadow.Length; i++)
            parents.AddRange(parentsToNotShadow[i].GetComponentsInChildren<SpriteRenderer>());

        // Renderers under excluded parents are dropped so they keep their color.
        for (int i = 0; i < parents.Count; i++)
            self.Remove(parents[i]);

        for (int i = 0; i < self.Count; i++)
        {
            self[i].color = shadowColor;
        }
    }

	[ContextMenu(nameof(RestoreToWhite))]
    public void RestoreToWhite()
    {
		// Stops a running fade so it cannot overwrite the white on a later frame.
		StopAllCoroutines();
        // Whitens every child sprite, excluded parents included.
        SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>();
        foreach (var spriteEl in sprites)
        {
            spriteEl.color = Color.white;
        }
    }

	[ContextMenu(nameof(ChangeSpritesColorInTime))]
	public void ChangeSpritesColorInTime()
	{
		RestoreToWhite();
		StartCoroutine(ChangeSpritesColorInTime(Color.white, shadowColor, timeOfChange));
	}

	[ContextMenu(nameof(RestoreToWhiteInTime))]
	public void RestoreToWhiteInTime()
	{
		StopAllCoroutines();
		// Always starts from shadowColor, whatever the current color.
		StartCoroutine(ChangeSpritesColorInTime(shadowColor, Color.white, timeOfChange));
	}

	IEnumerator ChangeSpritesColorInTime(Color startColor, Color endColor, float time)
	{
		List<SpriteRenderer> spriteList = new List<SpriteRenderer>(GetComponentsInChildren<SpriteRenderer>());
		for (int i = 0; i < parentsToNotShadow.Length; i++)
			foreach (var excluded in parentsToNotShadow[i].GetComponentsInChildren<SpriteRenderer>())
				spriteList.Remove(excluded);
		SpriteRenderer[] sprites = spriteList.ToArray();
		float currTime = 0;
		// With time 3 and frames of 0.5 s, the factor steps 1/6 through 1, and one more frame past
		// 3 s clamps to endColor.
		do
		{
			currTime += Time.deltaTime;
			var lerpedColor = Color.Lerp(startColor, endColor, currTime / time);
			for (int i = 0; i < sprites.Length; i++)
			{
				sprites[i].color = lerpedColor;
			}
			yield return new WaitForEndOfFrame();
		}
		while (currTime <= time);
	}
}
