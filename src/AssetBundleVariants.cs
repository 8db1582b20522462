/*
 * Chooses an HD or SD graphics variant from system memory and maps bundle names to their variant
 * names, caching each mapping. Call CalculateAssetBundleVariant before GetBundleVariantName: until
 * then the variant is GraphicsHD, the enum's default value, and a cached name is never recomputed
 * after the variant changes. Names change only when the variant is SD and the general settings do
 * not force HD loading.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public static class AssetBundleVariants
{
	public enum AssetBundlesVariant
	{
		GraphicsHD,
		GraphicsSD
	}

	public static AssetBundlesVariant Variant
	{
		get { return _variant; }
	}

	public static bool IsHDVariant
	{
		get { return _variant == AssetBundlesVariant.GraphicsHD; }
	}

	public static bool IsSDVariant
	{
		get { return _variant == AssetBundlesVariant.GraphicsSD; }
	}

	public static AssetBundlesVariant CalculateAssetBundleVariant()
	{
		// systemMemorySize is in megabytes; e.g. 1536 picks SD, while 4096 or an unreported 0
		// picks HD.
		if (SystemInfo.systemMemorySize < 2000 && SystemInfo.systemMemorySize > 0)
			_variant = AssetBundlesVariant.GraphicsSD;
		else
			_variant = AssetBundlesVariant.GraphicsHD;

		return _variant;
	}

	public static string GetBundleVariantName(string bundleName)
	{
		string value = null;
		if (!_bundleVariants.TryGetValue(bundleName, out value))
		{
			value = AppendVariantName(bundleName);
			_bundleVariants.Add(bundleName, value);
		}
		return value;
	}

	#region Impl

	private static AssetBundlesVariant _variant;

	private static string AppendVariantName(string bundleName)
	{
		if (ResourceManager.GetGeneralSettings().LoadOnlyHD) return bundleName;
		if (_variant != AssetBundlesVariant.GraphicsSD) return bundleName;

		if ("building_anims".Equals(bundleName))
			return "building_anims_sd";

		if ("dialogues".Equals(bundleName))
			return "dialogues_sd";

		// The regexes are unanchored, so a match anywhere in the name counts; any name containing
		// location_ stays unchanged.
		if (_ignorePostfixRegex.IsMatch(bundleName))
			return bundleName;

		// Only the matched prefix is kept before sd is added, e.g. loc3_def_sprites_main becomes
		// loc3_def_sprites_sd.
		if (_locBundleRegex.IsMatch(bundleName))
			return _locBundleRegex.Match(bundleName).Value + (_variant == AssetBundlesVariant.GraphicsSD ? "sd" : string.Empty);
		if (_locBuildingAnimsBundleRegex.IsMatch(bundleName))
			return _locBuildingAnimsBundleRegex.Match(bundleName).Value + (_variant == AssetBundlesVariant.GraphicsSD ? "sd" : string.Empty);
		if (_decorBundleRegex.IsMatch(bundleName))
			return _decorBundleRegex.Match(bundleName).Value + (_variant == AssetBundlesVariant.GraphicsSD ? "sd" : string.Empty);

		return bundleName;
	}

	private static Regex _ignorePostfixRegex = new Regex("location_");
	private static Regex _locBundleRegex = new Regex(@"loc[0-9]+_(?:rep|def)_sprites_");
	private static Regex _locBuildingAnimsBundleRegex = new Regex(@"loc[0-9]+_building_anims_");
	private static Regex _decorBundleRegex = new Regex(@"decor_sprites_");

	private static Dictionary<string, string> _bundleVariants = new Dictionary<string, string>();
	#endregion
}
