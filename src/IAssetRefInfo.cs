/// <summary>
/// Where an asset referenced by name lives: its name, its path and the bundle that holds it.
/// </summary>
public interface IAssetRefInfo
{
	string assetName { get; }
	string assetPath { get; }
	string bundleName { get; }
}
