using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;

/// <summary>
/// The farm's buildings (GameController.Locations): reads them from the "buildings" settings XML
/// (a building element per building, holding its skin elements as Building.ReadXml reads them),
/// links each to its BuildingGameObject in the scene once the location's bundles are loaded, and
/// keeps the location shadows.
/// </summary>
public class LocationController
{
    public const string XML_NAME = "buildings";
    public const string LOADING_SCREEN = "BundlesLoadingScreen";

    private readonly Dictionary<string, Building> _buildings = new Dictionary<string, Building>();
    private readonly List<LocationShadows> _shadows = new List<LocationShadows>();
    private readonly LocationBundlesController _bundles = new LocationBundlesController();
    private bool _loading;

    public LocationController()
    {
        ReadXml();
    }

    /// <summary>
    /// Returns false when the asset is missing; a building listed twice keeps the first entry.
    /// </summary>
    private bool ReadXml()
    {
        TextAsset textAsset = MonoSingleton<AssetBundlesLoader>.Instance.GetSettingsXMLAsset(null, XML_NAME);
        if (!textAsset)
        {
            if (ResourceManager.GetGeneralSettings().DebugMode2) Debug.Log("Problem loading buildings XML");
            return false;
        }

        XmlReader reader = XmlReader.Create(new MemoryStream(textAsset.bytes));
        reader.MoveToContent();
        while (reader.ReadToFollowing("building"))
        {
            string name = reader.GetAttribute("name");
            if (string.IsNullOrEmpty(name) || _buildings.ContainsKey(name))
                continue;
            var building = new Building { buildingName = name };
            building.ReadXml(reader.ReadSubtree());
            _buildings.Add(name, building);
        }
        return true;
    }

    public Dictionary<string, Building> GetBuildings()
    {
        return _buildings;
    }

    public Building GetBuildingByName(string name)
    {
        Building building;
        return name != null && _buildings.TryGetValue(name, out building) ? building : null;
    }

    public void ProgressBuilding(string buildingName, string progressSkin)
    {
        Building building = GetBuildingByName(buildingName);
        if (building != null)
            building.StepProgress(progressSkin);
    }

    /// <summary>
    /// Steps the building to the last of its progress skins, its finished look.
    /// </summary>
    public void ProgressLastSkinBuilding(string buildingName)
    {
        Building building = GetBuildingByName(buildingName);
        if (building != null && building.SkinProgress.Count > 0)
            building.StepProgress(building.SkinProgress.Keys.Last());
    }

    public void AddLocationShadow(LocationShadows shadow)
    {
        _shadows.RemoveAll(x => x == null);
        if (!_shadows.Contains(shadow))
            _shadows.Add(shadow);
    }

    /// <summary>
    /// side true fades the location into shadow, false brings it back to full colour.
    /// </summary>
    public void ChangeLocationShadow(string locationName, bool side)
    {
        foreach (var shadow in _shadows)
        {
            if (shadow == null || shadow.locationName != locationName)
                continue;
            if (side)
                shadow.ChangeSpritesColorInTime();
            else
                shadow.RestoreToWhiteInTime();
        }
    }

    public float GetLoadingProgressValue()
    {
        return _loading ? _bundles.GetProgressValue() : 1f;
    }

    public string GetLoadingProgressString()
    {
        return _loading ? _bundles.GetProgressString() : string.Empty;
    }

    /// <summary>
    /// Loads the current location's bundles, then links the buildings to the scene and tells the
    /// GameController the chapter is ready (or that loading failed). With no LocationAssetManager in
    /// the scene there is nothing to load.
    /// </summary>
    public void LoadLocationAssets()
    {
        if (LocationAssetManager.Instance == null)
        {
            OnAssetsLoaded(true);
            return;
        }
        _loading = true;
        _bundles.LoadAssetsToScene(OnAssetsStartLoad, OnAssetsLoaded);
    }

    private void OnAssetsStartLoad()
    {
        var screen = UIMainController.Instance.GetWindow<UIBundlesLoadingScreen>(LOADING_SCREEN);
        if (screen != null)
            screen.OpenWindow();
    }

    private void OnAssetsLoaded(bool success)
    {
        _loading = false;
        if (UIMainController.Instance.HasWindow(LOADING_SCREEN))
            UIMainController.Instance.GetWindow(LOADING_SCREEN).CloseWindow();
        if (!success)
        {
            GameController.Instance.OnLoadNewChapterFailed();
            return;
        }
        LinkBuildingObjects();
        GameController.Instance.FinishLoadNewChapter();
    }

    private void LinkBuildingObjects()
    {
        var objects = LocationAssetManager.Instance != null && LocationAssetManager.Instance.LocBuildings != null
            ? LocationAssetManager.Instance.LocBuildings
            : Object.FindObjectsOfType<BuildingGameObject>();
        foreach (var buildingObject in objects)
        {
            Building building = buildingObject != null ? GetBuildingByName(buildingObject.buildingName) : null;
            if (building != null)
                building.SetGameObject(buildingObject);
        }
    }
}
