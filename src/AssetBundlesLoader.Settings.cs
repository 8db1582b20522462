using Assets.Scripts.Quests;
using Shop;

/// <summary>
/// The settings assets of the shop and of the events, from the settings bundle or Resources (kept
/// apart because those types belong to the shop and event code).
/// </summary>
public partial class AssetBundlesLoader
{
    public ShopPacksStorage GetShopSettings(string folder, string name)
    {
        return GetSettingsAsset<ShopPacksStorage>(SETTINGS_BUNDLE, folder, name, "asset");
    }

    public EventPackSettings GetEventPackSettingsAsset(string folder, string name)
    {
        return GetSettingsAsset<EventPackSettings>(SETTINGS_BUNDLE, folder, name, "asset");
    }

    public SpecialEventSettings GetSpecialEventsSettings()
    {
        return GetSettingsAsset<SpecialEventSettings>(SETTINGS_BUNDLE, null, "SpecialEventSettings", "asset");
    }
}
