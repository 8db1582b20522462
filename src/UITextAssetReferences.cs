/// <summary>
/// UIAssetReferences subtype with no added behaviour.
/// </summary>
public class UITextAssetReferences : UIAssetReferences {
}
