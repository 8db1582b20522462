/*
 * Central loader for settings assets and other resources. GetResource is the base: it loads from
 * Unity's Resources folder and caches each successful result under a key made of the type name
 * plus the path. Many getters first check whether the "settings" asset bundle is loaded and, if
 * so, take the asset from the bundle, falling back to Resources otherwise, while others keep their
 * own entry in the shared cache. ClearCache empties that cache and the separately held
 * GeneralSettings reference.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Object = UnityEngine.Object;


public static class ResourceManager
{
	/// <summary>
	/// Holds two kinds of keys: bare names written by the per-type getters, and typeof(T)+path keys
	/// written by GetResource; only ClearCache removes them.
	/// </summary>
	static Dictionary<string, Object> _cache = new Dictionary<string, Object>();
	static GeneralSettings _generalSettings = null;


	public static GeneralSettings GetGeneralSettings()
	{
		// Unity's overloaded null check also treats a destroyed asset as null, which triggers a
		// reload.
		if(_generalSettings == null)
		{
			_generalSettings = GetResource<GeneralSettings>("GeneralSettings");
		}
		 
		return _generalSettings;
	}


	public static CurrencySettings GetCurrencySettings()
	{
		// Unlike GetResource, this stores whatever was loaded, null included, so a missing asset
		// keeps returning null until ClearCache.
		if(_cache.ContainsKey("CurrencySettings"))
		{
			return _cache["CurrencySettings"] as CurrencySettings;
		}
		CurrencySettings val = GetResource<CurrencySettings>("CurrencySettings");
		_cache.Add("CurrencySettings", val);
		return val;
	}


	public static GameSettings GetGameSettings()
	{
		// Bundle assets are not cached here: each call goes back to the loader while the bundle is
		// loaded, and to Resources once it is not.
		if(AssetBundlesLoader.HasInstance && AssetBundlesLoader.Instance.IsAssetBundleLoaded("settings"))
		{
			return AssetBundlesLoader.Instance.GetBundleAsset<GameSettings>("settings", "Assets/Resources/GameSettings.asset", true);
		}
		return GetResource<GameSettings>("GameSettings");
	}


	public static DailyBonusSettings GetDailyBonusSettings()
	{
		if (AssetBundlesLoader.HasInstance && AssetBundlesLoader.Instance.IsAssetBundleLoaded("settings"))
		{
			return AssetBundlesLoader.Instance.GetBundleAsset<DailyBonusSettings>("settings", "Assets/Resources/DailyBonusSettings.asset", true);
		}
		return GetResource<DailyBonusSettings>("DailyBonusSettings");
	}


	public static CharactersSettings GetCharactersSettings()
	{
		if(AssetBundlesLoader.HasInstance && AssetBundlesLoader.Instance.IsAssetBundleLoaded("settings"))
		{
			// GetSettingsAsset takes a name and an extension rather than a full bundle path,
			// unlike the GetBundleAsset calls above.
			return AssetBundlesLoader.Instance.GetSettingsAsset<CharactersSettings>("settings", null, "CharactersSettings", "asset");
		}
		return GetResource<CharactersSettings>("CharactersSettings");
	}


	public static SocialSettings GetSocialSettings()
	{
		if (AssetBundlesLoader.HasInstance && AssetBundlesLoader.Instance.IsAssetBundleLoaded("settings"))
		{
			return AssetBundlesLoader.Instance.GetBundleAsset<SocialSettings>("settings", "Assets/Resources/Social.asset", true);
		}
		return GetResource<SocialSettings>("Social");
	}


	public static CharacterAnimationContainer GetCharacterAnimationContainer(string charName)
	{
		if(AssetBundlesLoader.HasInstance && AssetBundlesLoader.Instance.IsAssetBundleLoaded("settings"))
		{
			return AssetBundlesLoader.Instance.GetSettingsAsset<CharacterAnimationContainer>("settings", null, string.Format("CharacterAnimScriptableObjects/{0}AnimationContainer", charName), "asset");
		}
		// There is no Resources fallback, so without a loaded settings bundle callers get null.
		return null;
	}

	public static AchievementsSettings GetAchievementsSettings()
	{
		if (_cache.ContainsKey("AchievementsSettings"))
        {
            return _cache["AchievementsSettings"] as AchievementsSettings;
        }
        AchievementsSettings val = GetResource<AchievementsSettings>("AchievementsSettings");
        _cache.Add("AchievementsSettings", val);
        return val;
	}
	
	
	public static AdvertisementSettings GetAdvertisementSettings()
    {
        if (_cache.ContainsKey("AdvertisementSettings"))
        {
            return _cache["AdvertisementSettings"] as AdvertisementSettings;
        }
        AdvertisementSettings val = GetResource<AdvertisementSettings>("AdvertisementSettings");
        _cache.Add("AdvertisementSettings", val);
        return val;
    }
	
	
	public static FontTexturesLoader GetFontTextureLoader()
    {
       return GetResource<FontTexturesLoader>("FontTextureLoader");
    }
    
    
	public static SafesSettings GetSafesSettings()
	{
		if(AssetBundlesLoader.HasInstance && AssetBundlesLoader.Instance.IsAssetBundleLoaded("settings"))
		{
			return AssetBundlesLoader.Instance.GetSettingsAsset<SafesSettings>("settings", null, "SafesSettings", "asset");
		}
		return GetResource<SafesSettings>("SafesSettings");
	}


	public static ChestsRewardsSettings GetChestsRewardsSettings()
	{
		if(AssetBundlesLoader.HasInstance && AssetBundlesLoader.Instance.IsAssetBundleLoaded("settings"))
		{
			return AssetBundlesLoader.Instance.GetSettingsAsset<ChestsRewardsSettings>("settings", null, "ChestsRewardsSettings", "asset");
		}
		return GetResource<ChestsRewardsSettings>("ChestsRewardsSettings");
	}


	public static AdvertisementRewardSettings GetAdvertisementRewardSettings()
    {
        if (_cache.ContainsKey("AdvertisementRewardSettings"))
        {
            return _cache["AdvertisementRewardSettings"] as AdvertisementRewardSettings;
        }
        AdvertisementRewardSettings val = GetResource<AdvertisementRewardSettings>("AdvertisementRewardSettings");
        _cache.Add("AdvertisementRewardSettings", val);
        return val;
    }


	public static BuffsSettings GetBuffsSettings()
    {
        if(AssetBundlesLoader.HasInstance && AssetBundlesLoader.Instance.IsAssetBundleLoaded("settings"))
		{
            return AssetBundlesLoader.Instance.GetSettingsAsset<BuffsSettings>("settings", null, "BuffsSettings", "asset");

        }
        return GetResource<BuffsSettings>("BuffsSettings");
    }


	public static TextAsset GetProductData()
	{
		if (AssetBundlesLoader.HasInstance && AssetBundlesLoader.Instance.IsAssetBundleLoaded("settings"))
		{
			return AssetBundlesLoader.Instance.GetBundleAsset<TextAsset>("settings", "Assets/Resources/StoreProductsData.txt", true);
		}
		return GetResource<TextAsset>("StoreProductsData");
	}


	public static TextAsset GetSpecialOffersData()
	{
		if (AssetBundlesLoader.HasInstance && AssetBundlesLoader.Instance.IsAssetBundleLoaded("settings"))
		{
			return AssetBundlesLoader.Instance.GetBundleAsset<TextAsset>("settings", "Assets/Resources/SpecialOffers.txt", true);
		}
		return GetResource<TextAsset>("SpecialOffers");
	}


	public static AnalyticsSettings GetAnalyticsSettings()
	{
		return GetResource<AnalyticsSettings>("AnalyticsSettings");
	}


	public static LanguageIconSettings GetLanguageIconSettings()
    {
        if (_cache.ContainsKey("LanguageIconSettings"))
        {
            return _cache["LanguageIconSettings"] as LanguageIconSettings;
        }
        LanguageIconSettings val = GetResource<LanguageIconSettings>("LanguageIconSettings");
        _cache.Add("LanguageIconSettings", val);
        return val;
    }


	public static TextAsset GetLanguageFile(string path)
    {
		if (AssetBundlesLoader.HasInstance && AssetBundlesLoader.Instance.IsAssetBundleLoaded("settings"))
		{
			// Example: path Lang/en maps to Assets/Localization/Resources/Lang/en.xml inside the
			// bundle, while the fallback loads the Resources path Lang/en.
			string assetBundlePath = string.Format("Assets/Localization/Resources/{0}.xml", path);
			return AssetBundlesLoader.Instance.GetBundleAsset<TextAsset>("settings", assetBundlePath, true);
		}
		return GetResource<TextAsset>(path);
    }

	public static LanguageAsset GetLanguageFileAsset(LanguageCode language, string sheetTitle)
	{
		// The predefined sheet is always read from Resources; other sheets come from the separate
		// settings_text bundle when it is loaded.
		if (sheetTitle != Language.settings.predefSheetTitle)
        {
            if (AssetBundlesLoader.HasInstance && AssetBundlesLoader.Instance.IsAssetBundleLoaded("settings_text"))
            {
                // Example: a language whose string form is X, with sheet Main, gives
                // Assets/Localization/Languages/X_Main.asset, and the fallback uses
                // Languages/X_Main.
                string assetBundlePath = $"Assets/Localization/Languages/{language}_{sheetTitle}.asset";
                return AssetBundlesLoader.Instance.GetBundleAsset<LanguageAsset>("settings_text", assetBundlePath, true);
            }
		}
		return GetResource<LanguageAsset>($"Languages/{language}_{sheetTitle}");
	}

	public static GameObject GetNavigationPoints()
    {
		string resourcesPath = "Navigations/Waypoints";
		if(AssetBundlesLoader.HasInstance && AssetBundlesLoader.Instance.IsAssetBundleLoaded("settings"))
		{
			// The bundle path wraps the Resources path as
			// Assets/Resources/Navigations/Waypoints.prefab, so both sources name the same prefab.
			string assetBundlePath = string.Format("Assets/Resources/{0}.prefab", resourcesPath);
			return AssetBundlesLoader.Instance.GetBundleAsset<GameObject>("settings", assetBundlePath, true);
		}
		return GetResource<GameObject>(resourcesPath);
    }


	public static T GetAssetByReference<T>(string reference) where T : Object
	{
		// Loads AssetReferences/<reference> through GetResource's prefabName argument.
		AssetReferenceSO asset = GetResource<AssetReferenceSO>("AssetReferences", reference);
		if (asset == null || asset.asset == null)
		{
			if (GetGeneralSettings().DebugMode)
				Debug.LogError("asset is null " + reference);
			return null;
		}

		// If the stored asset is of another type, this cast throws InvalidCastException instead of
		// returning null.
		return (T)asset.asset;
	}


	public static T GetResource<T>(string path, string prefabName = "") where T : Object
	{
		string resourcePath = path;

		// Only a non-empty name is appended; a null name passes the first test and then throws on
		// Length.
		if (prefabName != string.Empty && prefabName.Length > 0)
		{
			resourcePath += "/" + prefabName;
		}

		// The key is the type's full name followed by the path; for example, GeneralSettings with
		// path GeneralSettings gives GeneralSettingsGeneralSettings, and the same path loaded as
		// two types gets two entries.
		string prefabKey = typeof(T) + resourcePath;

		if (!_cache.ContainsKey(prefabKey))
		{
			T prefabAsset = Resources.Load<T>(resourcePath);

			// Failed loads are not cached, so a missing resource is looked up again on every call.
			if (prefabAsset != null)
			{
				_cache.Add(prefabKey, prefabAsset);
			}
			else
			{
				return null;
			}
		}

		// Reads through the cache even right after a load, so both paths return the same stored
		// instance.
		return _cache[prefabKey] as T;
	}


	public static void ClearCache()
	{
		// Clearing drops the references so UnloadUnusedAssets can free assets nothing else still
		// uses; DebugHelper's own settings reference is not reset here.
		_cache.Clear();
		_generalSettings = null;
		Resources.UnloadUnusedAssets();
	}
}
