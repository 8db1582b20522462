/*
 * Builds the cross-promotion icons in the game window. Init loads the container from the UI
 * bundle, finds the GameUI window, and stops if either is missing. It then removes icons made
 * earlier and asks the server for versions. The reply's list of cross-promo ids drives AddIcon,
 * which instantiates one icon per new id under the window's cross-promo parent. The constructor
 * runs Init, and calling Init again rebuilds the icons.
 */
using System.Collections.Generic;
using GS;
using UnityEngine;

public class CrossPromoGamesController
{
   UIGameWindow gameUI;
   CrossPromoGamesContainer gamesContainer;

    List<UICrossPromoGame> activeGames = new List<UICrossPromoGame>();

    public CrossPromoGamesController()
    {
        Init();
    }

    public void Init()
    {
        gamesContainer = AssetBundlesLoader.Instance.GetBundleAssetByName<CrossPromoGamesContainer>(Constants.UI_BUNDLE_NAME, Constants.CROSS_PROMO_GAMES_CONTAINER, true); 
        gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        // The check on gameUI uses Unity's object truth test, so a destroyed window also counts as
        // missing.
        if (!gameUI || gamesContainer == null)
        {
            return;
        }
        RemoveAllActive();
        ServerAPI.Versions(ConstantsNetwork.GetPlatform(), OnGotGame);
    }

    private void OnGotGame(ServerError error, GS.Models.Responses.ResponseVersions response)
    {
        // A server error, or a missing or empty list, adds nothing and leaves the icons already
        // cleared by Init.
        if (error == null && response.CrossPromo != null && response.CrossPromo.Count > 0)
        {
            for (int i = 0; i < response.CrossPromo.Count; i++)
            {
               string game = response.CrossPromo[i];
               AddIcon(game);
            }
        }
    }

    void AddIcon(string gameId)
    {
        // Skips an id that already has an icon, so a duplicate id in the reply still yields one
        // icon.
        var isNeededIcon = activeGames.Find(x => x.gameId == gameId);
        if (!isNeededIcon)
        {
            GameData gd = gamesContainer.GetGameDataById(gameId);
            if (gd != null)
            {
                string link = string.Empty;
                // Only the Google Play link is taken. Without it, or without a package id, no icon
                // is made for that game.
                link = gd.linkGooglePlay;
                if (!string.IsNullOrEmpty(link) && !string.IsNullOrEmpty(gd.bundleID))
                {
                    UICrossPromoGame icon = UnityEngine.Object.Instantiate(gd.iconPrefab, gameUI.crossPromoIcons);
                    activeGames.Add(icon);
                    icon.Init(link, gd.bundleID);
                }
            }       
        }
    }

    void RemoveAllActive()
    {
        // Walks the list backwards so that removing entries does not skip any.
        for (int i = activeGames.Count - 1; i >= 0; i--)
        {
            UICrossPromoGame activeGame = activeGames[i];
            activeGames.Remove(activeGame);
            GameObject.Destroy(activeGame.gameObject);
        }
    }
}
