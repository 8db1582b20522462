/*
 * Writes the app version, Android version code and bundle version into a text label at startup,
 * then hides the label unless logs are enabled or the major bundle version is Dev.
 */
using TMPro;
using UnityEngine;

public class AppVersionDisplayer : MonoBehaviour
{
    public TMP_Text Text;

    void Awake()
    {
        var showDebug = ResourceManager.GetGeneralSettings().LogsEnabled
            || ResourceManager.GetGeneralSettings().MajorBundleVersion == GeneralSettings.EMajorBundleVersion.Dev;

        Text.text = GetVersionText();

        if (!showDebug)
        {
            gameObject.SetActive(false);
        }
    }
    
    private string GetVersionText()
    { 
        // Runs before IsSDVariant is read so that the sd/hd suffix is based on a calculated
        // variant.
        AssetBundleVariants.CalculateAssetBundleVariant();
        var major = ResourceManager.GetGeneralSettings().MajorBundleVersionInt;
        var minor = AssetBundleVariants.IsSDVariant
            ? "sd"
            : "hd";

        // For example, version 1.2.0, code 45, major 3 and a non-SD variant give "1.2.0 (45)
        // bv=3_hd".
        return $"{Application.version} ({ResourceManager.GetGeneralSettings().AndroidVersionCode}) bv={major}_{minor}";
    }
}
