/*
 * Describes cross-promoted games and the icon that opens them. The container asset holds GameData
 * entries that are looked up by gameId. Each instantiated UICrossPromoGame receives a store link
 * and a package id through Init. On click it asks the Android package manager for a launch intent
 * for that package, starts the installed app when an intent exists, and opens the store link
 * otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GameData
{
    public string gameId;
    public UICrossPromoGame iconPrefab;
    public string linkGooglePlay;
    public string linkAppStore;
    public string bundleID;
}

public class UICrossPromoGame : MonoBehaviour
{
    public string gameId;
    public UIAssetReferences assetReferences;
    private string link;
    private string bundleID;

    public void Init(string link, string bundleID)
    {
        this.link = link;
        this.bundleID = bundleID;
        if (assetReferences != null)
        {
            assetReferences.LoadAssets();
        }
    }

    public void OnClick()
    {
        bool isOnline = false;
        // AndroidJavaClass bridges to Java, which Unity provides only in an Android player.
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = ca.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject launchIntent = null;


        launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleID);

        // A null intent means the package manager has no launchable app for that package id, so
        // the store link is opened instead.
        if (launchIntent == null)
        {
            isOnline = true;
        }

        if (isOnline)
        {
            Application.OpenURL(link);
        }
        else
        {
            ca.Call("startActivity", launchIntent);
            up.Dispose();
            ca.Dispose();
            packageManager.Dispose();
            launchIntent.Dispose();
        }
    }
}

[CreateAssetMenu(menuName = "Scriptable Objects/CrossPromoGamesContainer")]
public class CrossPromoGamesContainer : ScriptableObject
{
    public List<GameData> Games = new List<GameData>();

    public GameData GetGameDataById(string id)
    {
        // Returns the first entry with a matching id, or null when there is none, so callers must
        // check the result.
        return Games.Find(x => x.gameId == id);
    }

}
