/*
 * Conflict popup that shows level, coins and stars for the local and server saves. It reports the
 * player's pick through SelectCallBack, true for the local save and false for the server one, and
 * then closes. The server reason selects an icon and localization key from reasonIcons, falling
 * back to the default description key.
 */
using System;
using GS.Models;
using GS.Models.Responses;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UISavesResolver : UIPopupWindow
{
    [SerializeField]
    public TMP_Text currentLevelText;

    [SerializeField]
    public TMP_Text currentCoinsText;

    [SerializeField] 
    public TMP_Text currentStarsText;
    
    [SerializeField]
    public TMP_Text serverLevelText;

    [SerializeField]
    public TMP_Text serverCoinsText;
    
    [SerializeField] 
    public TMP_Text serverStarsText;
    
    public TMP_Text descriptionText;

    public Image serverIcon;

    public ReasonIcon[] reasonIcons;
    
    public Action<bool> SelectCallBack;

    [Serializable]
    public struct ReasonIcon
    {
        public GS.Models.LinkedParam Reason;
        public Sprite icon;
        public string localizationKey;
    }

    private const string DefaultLocalizationKey = "SavesResolver.Description";
    
    
    /// <summary>
    /// Both data sets are stored and written into the text fields before the reason lookup runs.
    /// </summary>
    public void SetMainData(SavesMainData local, SavesMainData server)
    {
        _localMainData = local;
        _serverMainData = server;
        
        this.currentCoinsText.text = local.coins.ToString();
        this.currentStarsText.text = local.stars.ToString();
        this.currentLevelText.text = local.level.ToString();
        
        this.serverCoinsText.text = server.coins.ToString();
        this.serverStarsText.text = server.stars.ToString();
        this.serverLevelText.text = server.level.ToString();

        string locKey = DefaultLocalizationKey;
        
        // Every matching entry is applied, so with duplicate reasons the last match wins; with no
        // match the default key stays and serverIcon is left unchanged.
        foreach (var icon in reasonIcons)
        {
            if (icon.Reason == server.reason)
            {
                serverIcon.sprite = icon.icon;
                locKey = icon.localizationKey;
            }
        }
        descriptionText.text =  Language.Get(locKey, "Predef");
    }

    private SavesMainData _localMainData;
    private SavesMainData _serverMainData;
    
    /// <summary>
    /// SelectCallBack must be set before a button is pressed, because it is invoked without a null
    /// check.
    /// </summary>
    public void SelectCurrentGame()
    {
        this.SelectCallBack(true);
        CloseWindow();
    }

    public void SelectServerSaves()
    {
        this.SelectCallBack(false);
        CloseWindow();
    }

}
