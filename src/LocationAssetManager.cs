/*
 * Per-scene singleton that holds a location's serialized asset tables: bundle sprite atlases
 * mapped to SpriteRenderers, Spine skeleton data paths mapped to SkeletonAnimation settings, and
 * stored renderer sizes. Awake publishes the instance and OnDestroy clears it.
 * LoadSkeletonAnimation searches every common part for spine entries that list the given
 * controller and passes each match to LoadSkeletonDataAsset. That method fetches the
 * SkeletonDataAsset from the named bundle and sets up every controller in the entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class LocationAssetManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and nulled in OnDestroy, so a second manager overwrites it and destroying
	/// either one clears it.
	/// </summary>
	public static LocationAssetManager Instance;
	public BaseLocationAsset[] LocAssets;
	public BuildingGameObject[] LocBuildings;
	
	[Serializable]
	public class LocationPart
	{
		public string bundleName;
		public List<LocationSpritesAtlas> atlases;
	};
	
	[Serializable]
	public class LocationSpritesAtlas
	{
		public string atlasName;
		public string atlasPath;
		public List<LocationSprites> assets;
	};
	
	[Serializable]
	public class LocationSprites
	{
		public string spriteName;
		public List<SpriteRenderer> spriteRenderers;
	}

	[Serializable]
	public class CommonLocationPart
	{
		public string bundleName;
		public List<LocationSpineAsset> spineAssets;
	};
	
	[Serializable]
	public class LocationSpineAsset
	{
		public string skeletonDataAssetPath;
		public List<LocationSkeletonAnimation> skeletonAnimations;
	}

	[Serializable]
	public class LocationSkeletonAnimation
	{
		public SkeletonAnimation animController;
		public string animationName;
		public string initialSkin;
		public bool loop;
		public float timeScale;
	}
	
	public List<LocationPart> LocationParts;
	public List<CommonLocationPart> CommonLocationParts;

	[Serializable]
	public struct SpriteRendererSize
	{
		public SpriteRenderer renderer;
		public Vector2 size;
	}

	public List<SpriteRendererSize> SpriteRenderersSize;

	public void LoadSkeletonAnimation(SkeletonAnimation skeletonAnimation)
	{
		// Skips null controllers and controllers that already have skeleton data, so an animation
		// that is already set up is not reinitialized.
		if (skeletonAnimation == null || skeletonAnimation.SkeletonDataAsset != null)
			return;

		for (int i = 0; i < CommonLocationParts.Count; i++)
		{
			var spineAssets = CommonLocationParts[i].spineAssets;
			for (int j = 0; j < spineAssets.Count; j++)
			{
				// A match loads the whole entry, so every controller that shares this skeleton
				// data path is set up, not only the one passed in.
				var idx = spineAssets[j].skeletonAnimations.FindIndex(x => x.animController == skeletonAnimation);
				if (idx != -1)
				{
					LoadSkeletonDataAsset(CommonLocationParts[i].bundleName, spineAssets[j]);
				}
			}
		}
	}

	public void LoadSkeletonDataAsset(string bundleName, LocationSpineAsset spineAsset)
	{
		var skeletonDataAsset =
			AssetBundlesLoader.Instance.GetBundleAsset<SkeletonDataAsset>(bundleName,
				spineAsset.skeletonDataAssetPath);

		// A missing asset leaves every controller untouched; the error is logged only under
		// DebugMode2.
		if (skeletonDataAsset == null)
		{
			if (ResourceManager.GetGeneralSettings().DebugMode2)
				Debug.LogError($"Cant find skeletonDataAsset: {spineAsset.skeletonDataAssetPath} in bundle: {bundleName}");
			return;
		}
		
		foreach (var animation in spineAsset.skeletonAnimations)
		{
			animation.animController.skeletonDataAsset = skeletonDataAsset;
			animation.animController.AnimationName = animation.animationName;
			animation.animController.initialSkinName = animation.initialSkin;
			animation.animController.loop = animation.loop;
			animation.animController.timeScale = animation.timeScale;
			// Called after all fields above are assigned, so the rebuild uses the new data,
			// animation, skin, loop and speed.
			animation.animController.Initialize(true);
		}
	}
	
	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		Instance = null;
	}

	[SerializeField] private int _locAssetsCount;
	[SerializeField] private int _locBuildingsCount;
	[SerializeField] private int _particleSpawnCount;

	[Space(5)] 
	public ParticleSpawn[] ParticleSpawns;
}
