/*
 * Same load flow as LocationSpriteAsset but for a SpriteMask. It keeps the alpha cutoff and, on
 * PutObject, sets the loaded Sprite on the object's SpriteMask, adding one if missing, then
 * restores the cutoff. ClearObject destroys the mask.
 */
using System;
using UnityEngine;

public class LocationSpriteMaskAsset : BaseLocationAsset
{
	public string atlasPath;

	public string spriteName;

	public float cuttoff;

	public SpriteMask spriteMask;

	public LocationSpriteMaskAsset()
    {
	}

    public void FillFieldsBySpriteRenderer(SpriteMask sm)
	{
		this.cuttoff = sm.alphaCutoff;
	}

	public void FillSpriteRendererFields(SpriteMask sm)
	{
		sm.alphaCutoff = this.cuttoff;
	}

	public override bool NeedLoad()
	{
        return true;
	}

	public override void PutObject(UnityEngine.Object spriteObj)
	{
		var sprite = spriteObj as Sprite;

		// Non-Sprite or missing assets are skipped, and logged only in DebugMode.
		if (sprite == null)
		{
			if (ResourceManager.GetGeneralSettings().DebugMode)
			{
				Debug.LogError("sprite not found at path: " + this.atlasPath, this.gameObject);
			}

			return;
		}

		var existingSpriteRenderer = this.gameObject.GetComponent<SpriteMask>();
		if (existingSpriteRenderer == null)
		{
			existingSpriteRenderer = this.gameObject.AddComponent<SpriteMask>();
		}

		existingSpriteRenderer.sprite = sprite;

		// The cutoff is reapplied after the sprite, including on a freshly added mask.
		this.FillSpriteRendererFields(existingSpriteRenderer);
	}

	public override string GetFullPath()
	{
		return this.atlasPath;
	}

	public override BaseLocationAsset.LoadAssetType GetLoadAssetType()
	{
		return LoadAssetType.Sprite;
	}

	public override void ClearObject()
	{
		var asp =  this.gameObject.GetComponent<SpriteMask>();
		if (asp != null)
		{
			GameObject.Destroy(asp);
		}
	}
}
