/*
 * Static helpers over IAssetRefInfo: as written, both the update and fill methods return false
 * without touching their arguments, and the path helper returns an empty string.
 */
using UnityEngine;

public static class AssetRefUtils
{
	public static bool UpdateAssetInfo( IAssetRefInfo refInfo )
	{

		return false;
	}

	public static bool FillAssetInfo( IAssetRefInfo refInfo, Object asset )
	{
		return false;
	}

	private static string GetResourcePath( string path )
	{
		return string.Empty;
	}
}
