using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SocialTests
{
    /// <summary>
    /// Before the analytics server has given a token, AnalyticsWeb sends nothing: each event is kept
    /// in PlayerPrefs under a running index with its parameters as name/value pairs.
    /// </summary>
    [Fact]
    public void AnalyticsWebKeepsEventsUntilLogin()
    {
        Host.Reset();
        AnalyticsWeb web = AnalyticsWeb.Init(AnalyticsEnums.SNTypeEnum.MOBILE_ANDROID, AnalyticsEnums.ClientType.MOBILE, 1, 7);
        Assert.Same(web, AnalyticsWeb.Init(AnalyticsEnums.SNTypeEnum.FACEBOOK, AnalyticsEnums.ClientType.MOBILE, 2, 8));
        Assert.False(web.IsLogin);

        web.TrackEvent("OnLevelStart", new Dictionary<string, object> { { "levelId", 3 } });
        web.TrackEvent("OnUserInviteFriends");

        Assert.Equal(2, PlayerPrefs.GetInt("EventsInCache"));
        JSONNode first = JSONNode.Parse(PlayerPrefs.GetString("AnalyticsCache0"));
        Assert.Equal("OnLevelStart", (string)first["event"]);
        Assert.Equal("levelId", (string)first["data"][0]["name"]);
        Assert.Equal(3, first["data"][0]["value"].AsInt);
        Assert.Equal("OnUserInviteFriends", (string)JSONNode.Parse(PlayerPrefs.GetString("AnalyticsCache1"))["event"]);
    }

    /// <summary>
    /// The "more games" panel builds one banner per banner the controller holds when it is shown,
    /// each with a picture of its own, and removes them when it is hidden.
    /// </summary>
    [Fact]
    public void MoreGamesPanelShowsTheControllersBanners()
    {
        Host.Reset();
        BannerController.Instance.data.availableBanners.Add(new BannerController.Banner());
        UIBanner template = new GameObject("Banner").AddComponent<UIBanner>();
        template.image = template.gameObject.AddComponent<Image>();
        GameObject panelObject = new GameObject("MoreGames");
        panelObject.SetActive(false);
        UIMoreGamesPanel panel = panelObject.AddComponent<UIMoreGamesPanel>();
        panel.template = template;
        panel.content = new GameObject("Content").transform;
        panel.content.SetParent(panelObject.transform);

        panelObject.SetActive(true);
        Assert.Equal(1, panel.content.childCount);
        Assert.NotNull(panel.content.GetChild(0).GetComponent<UIBanner>().image.sprite.texture);

        panelObject.SetActive(false);
        Host.RunFrames(1);
        Assert.Equal(0, panel.content.childCount);
        Host.Reset();
    }

    /// <summary>
    /// The shipped settings: the Android analytics entry, and for the ad places their pause and
    /// the networks' placements in the order they are tried.
    /// </summary>
    [Fact]
    public void AnalyticsAndAdvertisementSettingsLoadFromResources()
    {
        Host.Reset();
        AnalyticsSettings analytics = Resources.Load<AnalyticsSettings>("AnalyticsSettings");
        Assert.Equal(AnalyticsEnums.SNTypeEnum.MOBILE_ANDROID, analytics.GetPlatformSettings("android").snType);
        Assert.Null(analytics.GetPlatformSettings("ios"));

        AdvertisementSettings ads = Resources.Load<AdvertisementSettings>("AdvertisementSettings");
        Assert.Equal(1800, ads.GetTime(PlayType.OnScene));
        ProviderSettings first = ads.GetPlacementSettings(PlayType.OnJournal).placementProvider[0];
        Assert.Equal(AdsProvider.IronSource, first.adsProvider);
        Assert.True(first.isUseStreak);
        Assert.Equal(5, first.maxStreakPerDay);
    }

    [Fact]
    public void FacebookPurchaseEventIsKeptNotSent()
    {
        Host.Reset();
        FacebookAnalyticsController.Instance.TrackPurchaseEvent("coins_1", 0.99f, "USD", 0);
        Assert.Contains("FB.LogPurchase(0.99, USD, {fb_content_id: coins_1, deposits_count: 0})", PluginCallLog.Calls);
        Host.Reset();
    }
}
