/*
 * Loads the highlighted, pressed and disabled sprites for a sibling Button through the base lookup
 * and writes them into its SpriteState; Clear resets that state.
 */
using UnityEngine.UI;

public class UIButtonAssetReference : BaseAssetReference {
	public RefInfo HighLightedSpriteInfo;
	public RefInfo PressedSpriteInfo;
	public RefInfo DisabledSpriteInfo;

	public override AssetType GetAssetType() {
		return AssetType.Sprite;
	}

	public override void LoadObject()
	{
		var button = GetComponent<Button>();
		// Without a Button nothing loads; the error is logged only in DebugMode.
		if ( button == null ) {
			if ( ResourceManager.GetGeneralSettings().DebugMode )
				UnityEngine.Debug.LogError( "button component is null" );
			return;
		}

		// SpriteState is a struct, so the edits go into a copy that is written back to the button
		// at the end.
		var spriteState = button.spriteState;

		var highlighted = GetAssetObject<UnityEngine.Sprite>( HighLightedSpriteInfo );
		// A sprite that fails to load leaves that state's current sprite unchanged.
		if ( highlighted != null )
		{
			spriteState.highlightedSprite = highlighted;
		}

		var pressed = GetAssetObject<UnityEngine.Sprite>( PressedSpriteInfo );
		if ( pressed != null )
		{
			spriteState.pressedSprite = pressed;
		}

		var disabled = GetAssetObject<UnityEngine.Sprite>( DisabledSpriteInfo );
		if ( disabled != null )
		{
			spriteState.disabledSprite = disabled;
		}

		button.spriteState = spriteState;
	}

	public override bool NeedLoad()
	{
		return true;
	}

	public override void Clear()
	{
		var button = GetComponent<Button>();
		if (button != null)
		{
			// A new SpriteState empties all three sprite slots at once.
			button.spriteState = new SpriteState();
		}
	}
}
