/*
 * Location asset that records a SpriteRenderer's display settings. When the loader supplies the
 * Sprite found at atlasPath, it puts the sprite on the GameObject's SpriteRenderer, adding one if
 * absent, and reapplies those settings. ClearObject removes the renderer again. In the editor,
 * objects on the "IgnoreWhenBatching" layer get a faint wire box, sized once through a temporary
 * BoxCollider.
 */
using System;
using UnityEngine;

public class LocationSpriteAsset : BaseLocationAsset
{
	public string atlasPath;

	public string spriteName;

	public string sortingLayerName;

	public bool flipX;

	public bool flipY;

	public Material usedMaterial;

	public SpriteDrawMode spriteDrawMode;

	public Vector2 size;

	public int sortingOrder;

	/// <summary>
	/// Assigned by OnDrawGizmos, where a non-null value means the box was already measured.
	/// </summary>
	public SpriteRenderer spriteRenderer;

	/// <summary>
	/// Local-space center and size taken from the temporary collider in OnDrawGizmos.
	/// </summary>
	private Vector2 _center;

	private Vector2 _size;

	public LocationSpriteAsset()
    {
	}

    public void FillFieldsBySpriteRenderer(SpriteRenderer sr)
	{
		this.sortingLayerName = sr.sortingLayerName;
		this.sortingOrder = sr.sortingOrder;
		this.flipX = sr.flipX;
		this.flipY = sr.flipY;
		this.usedMaterial = sr.sharedMaterial;
		this.spriteDrawMode = sr.drawMode;
		// The size is only used by Unity when drawMode is Sliced or Tiled.
		this.size = sr.size;
	}

	public void FillSpriteRendererFields(SpriteRenderer sr)
	{
		sr.sortingLayerName = this.sortingLayerName;
		sr.sortingOrder = this.sortingOrder;
		sr.flipX = this.flipX;
		sr.flipY = this.flipY;
		// Assigns the shared material asset, so no per-renderer copy is made.
		sr.sharedMaterial = this.usedMaterial;
		sr.drawMode = this.spriteDrawMode;
		sr.size = this.size;
	}

	public override bool NeedLoad()
	{
        return true;
	}

	public override void PutObject(UnityEngine.Object spriteObj)
	{
		var sprite = spriteObj as Sprite;

		// The cast gives null when the loaded object isn't a Sprite; the miss is logged only in
		// DebugMode.
		if (sprite == null)
		{			
			if (ResourceManager.GetGeneralSettings().DebugMode)
			{
				Debug.LogError("sprite not found at path: " + this.atlasPath, this.gameObject);
			}

			return;
		}

		var existingSpriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
		if (existingSpriteRenderer == null)
		{
			existingSpriteRenderer = this.gameObject.AddComponent<SpriteRenderer>();
		}

		existingSpriteRenderer.sprite = sprite;

		// Stored settings are applied after the sprite, on both new and existing renderers.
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
		var asp =  this.gameObject.GetComponent<SpriteRenderer>();
		if (asp != null)
		{
			// Destroy takes effect at the end of the frame, not immediately.
			GameObject.Destroy(asp);
		}
	}

	private void OnDrawGizmos()
    {
		if (LayerMask.NameToLayer("IgnoreWhenBatching") == gameObject.layer)
		{
			if (spriteRenderer == null)
			{
				// If the object has no SpriteRenderer this stays null, and the measurement repeats
				// on every gizmo draw.
				spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
				// A BoxCollider added to an object with a renderer fits itself to the renderer's
				// bounds; only its center and size are kept.
				var bc = gameObject.AddComponent<BoxCollider>();
				this._center = bc.center;
				this._size = bc.size;
				// DestroyImmediate is used because gizmo drawing also runs in the editor outside
				// play mode.
				DestroyImmediate(bc);
			}

			Gizmos.color = new Color(1, 1, 1, 0.2f);
			Gizmos.DrawWireCube(this.transform.TransformPoint(this._center), this._size);
		}
		
	}
}
