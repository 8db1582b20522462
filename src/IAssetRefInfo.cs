/// <summary>
/// What names an asset by its name, path and bundle (AssetRefInfo); AssetRefUtils takes it. Nothing
/// reads it through the interface.
/// </summary>
public interface IAssetRefInfo
{
}
