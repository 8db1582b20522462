/*
 * Text reference that loads by applying every sibling TextStyleComponent, and clears by removing
 * the text's font and the first style component's assigned style.
 */
using TMPro;

public class UITextMeshAssetRef : BaseAssetReference
{
	public override AssetType GetAssetType()
	{
		return AssetType.TextMesh;
	}

	public override void LoadObject()
	{
		foreach ( var textStyleComp in GetComponents<TextStyleComponent>() )
		{
			textStyleComp.ApplyStyle();
		}
	}

	public override bool NeedLoad()
	{
		return true;
	}

	public override void Clear()
	{
		var text = GetComponent<TMP_Text>();
		if ( text )
			text.font = null;

		var styleComp = GetComponent<TextStyleComponent>();
		if ( styleComp )
		{
			// With textStyle null, the next ApplyStyle looks the style up by styleName.
			styleComp.textStyle = null;
		}
	}
}
